namespace TMPro
{
    /// <summary>
    /// Normal is 0 and therefore the default; Reverse is 1.
    /// </summary>
    public enum VertexSortingOrder { Normal = 0, Reverse = 1 }
}

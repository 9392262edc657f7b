namespace TMPro
{
    /// <summary>
    /// The different text elements supported by TextMeshPro components.
    /// </summary>
    public enum TMP_TextElementType { Character, Sprite }
}

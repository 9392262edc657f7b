namespace TMPro
{
    /// <summary>
    /// Determines on which side of the character the caret will be positioned.
    /// </summary>
    public enum CaretPosition { None, Left, Right }
}

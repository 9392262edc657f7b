namespace TMPro
{
    /// <summary>
    /// Text alignment options for horizontal alignment of text.
    /// </summary>
    public enum _HorizontalAlignmentOptions
    {
        /// <summary>
        /// Uses bits 0 to 5, so it can be OR-ed with _VerticalAlignmentOptions, which uses bits 8
        /// to 13.
        /// </summary>
        Left =      1 << 0,     // Align text towards to the left side of the RectTransform.
        Center =    1 << 1,     // Align text to the center of the RectTransform.
        Right =     1 << 2,     // Align text to the right side of the RectTransform.
        Justified = 1 << 3,     // Justify text in a way that fills the RectTransform.
        Flush =     1 << 4,     // Justify and flush text in a way that fills the RectTransform.
        Geometry =  1 << 5      // Align text around the geometric center of the RectTransform.
    }
}

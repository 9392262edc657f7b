namespace TMPro
{
    /// <summary>
    /// Text alignment options for vertical alignment of text.
    /// </summary>
    public enum _VerticalAlignmentOptions
    {
        /// <summary>
        /// Starts at bit 8 so these never overlap horizontal bits 0 to 5; for example, Top|Left is
        /// 257.
        /// </summary>
        Top =           1 << 8,     // Align text towards the top of the RectTransform.
        Middle =        1 << 9,     // Align text to the middle of the RectTransform's vertices.
        Bottom =        1 << 10,    // Align text towards the bottom of the RectTransform.
        Baseline =      1 << 11,    // Align text to line baseline.
        Geometry =      1 << 12,    // Align text around the geometric center of the RectTransform.
        Capline =       1 << 13     // Align text to cap-line of characters.
    }
}

namespace TMPro
{
    /// <summary>
    /// Sets how UVs are mapped to text
    /// </summary>
    public enum TextureMappingOptions
    {
        /// <summary>
        /// UV mapping applied to a single letter
        /// </summary>
        Character   = 0,

        /// <summary>
        /// UV mapping applied to a single line
        /// </summary>
        Line        = 1,

        /// <summary>
        /// UV mapping applied to full paragraph
        /// </summary>
        Paragraph   = 2,

        /// <summary>
        /// MatchAspect is 3, after the three documented modes; explicit values survive reordering.
        /// </summary>
        MatchAspect = 3
    }
}

namespace TMPro
{
    /// <summary>
    /// Value type: reading an entry from an array copies it, so edits to that copy do not write
    /// back.
    /// </summary>
    public struct TMP_PageInfo
    {
        /// <summary>
        /// Index of the first character of the page.
        /// </summary>
        public int firstCharacterIndex;

        /// <summary>
        /// Index of the last character of the page.
        /// </summary>
        public int lastCharacterIndex;

        /// <summary>
        /// Maximum Ascender value for the page.
        /// </summary>
        public float ascender;

        
        /// <summary>
        /// Maximum BaseLine value for the page.
        /// </summary>
        public float baseLine;

        /// <summary>
        /// Maximum Descender value for the page.
        /// </summary>
        public float descender;
    }
}

using System;


namespace TMPro
{
    /// <summary>
    /// Structure which stores font weight information.
    /// </summary>
    [Serializable]
    public struct TMP_FontWeights
    {
        /// <summary>
        /// The typeface to use for regular text faces.
        /// </summary>
        public TMP_FontAsset regularTypeface;

        /// <summary>
        /// The typeface to use when styling text with italics.
        /// </summary>
        public TMP_FontAsset italicTypeface;
    }
}

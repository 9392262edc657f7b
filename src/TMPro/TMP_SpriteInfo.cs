namespace TMPro
{
    /// <summary>
    /// Structure describing a character with sprite.
    /// </summary>
    public struct TMP_SpriteInfo
    {
        /// <summary>
        /// Index of the character in the fontAsset's spriteCharacterTable.
        /// </summary>
        public int spriteIndex;

        /// <summary>
        /// Reference to the character by index in the text's character list.
        /// </summary>
        public int characterIndex;

        /// <summary>
        /// Reference to the character by vertex index in the text's vertex attribute list.
        /// </summary>
        public int vertexIndex;
    }
}

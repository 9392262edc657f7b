/*
 * Stores a tag attribute's name hash plus its value's type, start, length and hash.
 */
namespace TMPro
{
    public struct XML_TagAttribute
    {
        public int nameHashCode;

        public TagType valueType;

        public int valueStartIndex;

        public int valueLength;

        public int valueHashCode;
    }
}

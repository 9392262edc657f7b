namespace TMPro
{
    /// <summary>
    /// Structure used to store tag attributes prior to their conversion and assignment.
    /// This is used by more advanced tag such as <a>, <align>, <color> & <font>.
    /// </summary>
    public struct TagAttribute
    {
        /// <summary>
        /// With length, marks a range of characters rather than holding a copied string.
        /// </summary>
        public int startIndex;

        public int length;

        public int hashCode;
    }
}

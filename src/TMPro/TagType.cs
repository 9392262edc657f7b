namespace TMPro
{
    /// <summary>
    /// Mask used to filter the type of rich text tag being encountered.
    /// </summary>
    public enum TagType
    {
        /// <summary>
        /// None is 0, the empty mask; the others are single bits, combined with | and tested with
        /// &amp;.
        /// </summary>
        None =              0,

        /// <summary>
        /// Numerical value such as <line-height=0.5em>, <cspace=0.2em>, etc.
        /// </summary>
        NumericalValue =    1 << 0,

        /// <summary>
        /// Using a string value such as <font="NotoSans-bold">
        /// </summary>
        StringValue =       1 << 1,

        /// <summary>
        /// Using the color tag using a Hex value #FF005A
        /// </summary>
        ColorValue =        1 << 2
    }
}

namespace TMPro
{
    /// <summary>
    /// Enumeration containing the different units of measures.
    /// </summary>
    public enum TagUnits
    {
        /// <summary>
        /// Pixels is 0, so a default-initialised TagUnits value means pixels.
        /// </summary>
        Pixels,
        FontUnits,
        Percentage
    }
}

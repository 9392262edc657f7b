namespace TMPro
{
    /// <summary>
    /// Determines how the Mask offset will be defined.
    /// Via percentages with values between ( 0.0 and 1.0 ) or mesh pixel coordinates.
    /// </summary>
    public enum MaskingOffsetMode { Percentage, Pixel }
}

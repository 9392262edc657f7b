/*
 * Three masking modes with explicit values 0, 1 and 2; MaskOff is the default.
 */
namespace TMPro
{
    public enum MaskingTypes { MaskOff = 0, MaskHard = 1, MaskSoft = 2 }
}

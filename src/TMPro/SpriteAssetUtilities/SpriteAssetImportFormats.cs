/*
 * None at 0 is the default; TexturePacker is the only named format.
 */
namespace TMPro.SpriteAssetUtilities
{
    public enum SpriteAssetImportFormats { None, TexturePacker }
}

/*
 * DontRender is 0 and Render is 0xFF, which sets all eight low bits.
 */
namespace TMPro
{
    public enum TextRenderFlags { DontRender = 0x0, Render = 0xFF }
}

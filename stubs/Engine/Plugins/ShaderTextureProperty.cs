// Stand-in for Mesh Baker's ShaderTextureProperty: the game only names the type.
namespace DigitalOpus.MB.Core
{
    public class ShaderTextureProperty { }
}

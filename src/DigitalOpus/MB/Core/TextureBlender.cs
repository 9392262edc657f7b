using UnityEngine;

namespace DigitalOpus.MB.Core
{
    /// <summary>
    /// Combine textures move lots of pixels around. How pixel is interpreted depends upon the shader.
    /// Examples:
    /// 		o Mesh baker normally assumes pixels are colors and multiplies them to "tint" the texture. This happens
    /// 		  when either TextureBlender is null or `DoesShaderNameMatch` returns false.
    /// 		o Normal maps are usually multiplied, but pixels should be interpreted and blended as normals
    /// 		o Once textures are combined (usually multiplied) into an atlas there is no way to address a specific texture in the atlas.
    /// 		  They can all only have a single color applied. If you want to blend some other property (such as emission, bumpness, etc)
    /// 		  the needed color values are not very predictible because they are multiplied by a common unknown color.
    /// 		  Using these TextureBlender, it is possible to specify literal colors to be used when blending certain properties of some shaders. 
    /// </summary>
    public interface TextureBlender
    {
        /// <summary>
        /// Tells Mesh Baker whether this TextureBlender can handle the shader.
        /// </summary>
        /// <returns><c>true</c>, if shader name match was acceptable, <c>false</c> otherwise.</returns>
        /// <param name="shaderName">Shader name.</param>
        bool DoesShaderNameMatch(string shaderName);

        /// <summary>
        /// Called before MB begins blending texture properties on an atlas. 
        /// </summary>
        void OnBeforeTintTexture(Material sourceMat, string shaderTexturePropertyName);

        /// <summary>
        /// Use this to accumulate values from all blended texture preperties. For example for each normal map pixel you might
        /// want to combine them using a different would need to allocate arrays to store the red and green values.
        /// </summary>
        /// <returns>The on blend texture pixel.</returns>
        /// <param name="shaderPropertyName">Shader property name.</param>
        /// <param name="pixelColor">Pixel color.</param>
        Color OnBlendTexturePixel(string shaderPropertyName, Color pixelColor);

        /// <summary>
        /// Allows the combiner to verify that all the materials it is combining have the same values for non texture properties.
        /// This allows materials to be packed if they have the same textures but different colors or other properties.
        /// </summary>
        /// <returns><c>true</c>, if texture properties are equal <c>false</c> otherwise.</returns>
        bool NonTexturePropertiesAreEqual(Material a, Material b);

        /// <summary>
        /// If special blend was done on a property, but no textures we still need to update the non texture shader properties
        /// on the result material. This method lets the blender do that
        /// </summary>
        /// <param name="resultMaterial">Material in atlas.</param>
        void SetNonTexturePropertyValuesOnResultMaterial(Material resultMaterial);

        /// <summary>
        /// Allows the blender to specify a literal color that should be us, if the shader property is untextured. 
        /// This color can be extarcted from the MaterialProperties or the Material itself.
        /// </summary>
        /// <returns>The color if no texture.</returns>
        /// <param name="m">material that pixel came from</param>
        /// <param name="texPropertyName">properties about the shader tex property</param>
        Color GetColorIfNoTexture(Material m, ShaderTextureProperty texPropertyName);
    }
}

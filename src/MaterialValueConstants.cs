/// <summary>
/// Shader property names with the leading underscore Unity shader properties use; OUTLINE_WIDTH
/// maps to "_Outline", not a width-named property.
/// </summary>
public static class MaterialValueConstants
{
    public const string MAIN_COLOR = "_Color";
    public const string TINT_COLOR = "_TintColor";
    public const string OUTLINE_COLOR = "_OutlineColor";
    public const string OUTLINE_WIDTH = "_Outline";
    public const string FLASH_COLOR = "_FlashColor";
    public const string FLASH_AMOUNT = "_FlashAmount";
}

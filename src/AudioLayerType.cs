/// <summary>
/// Audio layers, with MUSIC as 0 and SFX as 1.
/// </summary>
public enum AudioLayerType
{
    MUSIC,
    SFX
}

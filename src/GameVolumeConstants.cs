/// <summary>
/// Volumes: every music context uses 0.16, while UI sound effects use 0.2.
/// </summary>
public static class GameVolumeConstants
{
    public const float matchMusic = 0.16f;
    public const float menuMusic = 0.16f;
    public const float conflictMusic = 0.16f;
    public const float trainingMusic = 0.16f;
    public const float uiSfx = 0.2f;
}

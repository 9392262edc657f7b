namespace Midavel.Match
{
    /// <summary>
    /// Face indices for CharacterFaceController.SetFaceMaterial.
    /// </summary>
    public static class MatchCharacterEmotions
    {
        public const int DISAPPOINTED = 2;
    }
}

/*
 * Three string keys, color, width and time; unlike the other key classes here, they are lowercase.
 */
namespace Midavel.Match.Replay
{
    public static class ReplayRendererPropertyValues
    {
        #region Constants

        public const string COLOR = "color";
        public const string WIDTH = "width";
        public const string TIME  = "time";

        #endregion
    }
}

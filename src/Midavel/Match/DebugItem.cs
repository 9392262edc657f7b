namespace Midavel.Match
{
    /// <summary>
    /// One entry of a DebugMenu, shown under its label.
    /// </summary>
    public abstract class DebugItem
    {
        public readonly string label;

        protected DebugItem(string label)
        {
            this.label = label;
        }
    }
}

namespace Midavel.Match
{
    /// <summary>
    /// One entry of a DebugMenu, shown as a button with its Text that calls Press.
    /// </summary>
    public abstract class DebugItem
    {
        public readonly string label;

        protected DebugItem(string label)
        {
            this.label = label;
        }

        public virtual string Text
        {
            get { return label; }
        }

        public abstract void Press();
    }
}

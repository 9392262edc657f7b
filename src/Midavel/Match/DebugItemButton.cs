using System;

namespace Midavel.Match
{
    /// <summary>
    /// Debug menu entry that runs its action each time it is pressed.
    /// </summary>
    public class DebugItemButton : DebugItem
    {
        private readonly Action onPressed;

        public DebugItemButton(string label, Action onPressed) : base(label)
        {
            this.onPressed = onPressed;
        }

        public override void Press()
        {
            if (onPressed != null) {
                onPressed();
            }
        }
    }
}

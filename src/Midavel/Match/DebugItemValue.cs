using System;

namespace Midavel.Match
{
    /// <summary>
    /// Debug menu entry for a live value: reading calls the getter every time, so it always shows
    /// the current value, and writing goes through the setter. Pressing it sets the next value of
    /// its enum type, after the last the first.
    /// </summary>
    public class DebugItemValue<T> : DebugItem
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;

        public DebugItemValue(string label, Func<T> getter, Action<T> setter) : base(label)
        {
            this.getter = getter;
            this.setter = setter;
        }

        public T Value
        {
            get { return getter(); }
            set { setter(value); }
        }

        public override string Text
        {
            get { return label + ": " + Value; }
        }

        public override void Press()
        {
            T[] values = (T[])Enum.GetValues(typeof(T));
            Value = values[(Array.IndexOf(values, Value) + 1) % values.Length];
        }
    }
}

using System;

namespace Midavel.Match
{
    /// <summary>
    /// Debug menu entry for a live value: reading calls the getter every time, so it always shows
    /// the current value, and writing goes through the setter.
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
    }
}

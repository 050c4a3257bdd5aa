using System;

/// <summary>
/// A value that tells when it changes: setting a different value raises OnValueChanged, the same
/// value raises nothing.
/// </summary>
public class EventData<T>
{
    public class EventDataArgs : EventArgs
    {
        public T Value { get; private set; }

        public EventDataArgs(T value)
        {
            Value = value;
        }
    }

    public event EventHandler<EventDataArgs> OnValueChanged;

    private T _value;

    public T Value
    {
        get { return _value; }
        set
        {
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(_value, value))
                return;
            _value = value;
            if (OnValueChanged != null)
                OnValueChanged(this, new EventDataArgs(value));
        }
    }
}

namespace Gardaria.GarbeVex.Common
{
    /// <summary>
    /// Event data that carries one value.
    /// </summary>
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}

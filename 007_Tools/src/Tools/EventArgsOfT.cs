using System;

namespace MeldaRo.Tools
{
    /// <summary>Event arguments that carry one value.</summary>
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T parameter)
        {
            Parameter = parameter;
        }

        public T Parameter { get; }
    }
}

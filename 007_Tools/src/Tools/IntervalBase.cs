namespace MeldaRo.Tools
{
    /// <summary>An interval that can be switched off and started again; switched on from off, it starts (<see cref="Reset"/>).</summary>
    public abstract class IntervalBase
    {
        private bool myIsEnabled;

        public bool IsEnabled
        {
            get => myIsEnabled;
            set
            {
                if (value && !myIsEnabled)
                {
                    Reset();
                }
                myIsEnabled = value;
            }
        }

        public abstract void Reset();
    }
}

namespace MeldaRo.Tools
{
    /// <summary>An interval that can be switched off and started again.</summary>
    public abstract class IntervalBase
    {
        public bool IsEnabled { get; set; }

        public abstract void Reset();
    }
}

namespace MeldaRo.Tools
{
    /// <summary>An interval that elapses after a number of <see cref="Process"/> calls while it is enabled.</summary>
    public class CounterInterval : IntervalBase
    {
        private readonly int myCount;

        private int myCounter;

        public CounterInterval(int count)
        {
            myCount = count;
        }

        public bool IsElapsed => IsEnabled && myCounter >= myCount;

        public void Process()
        {
            if (IsEnabled)
            {
                myCounter++;
            }
        }

        public override void Reset()
        {
            myCounter = 0;
        }
    }
}

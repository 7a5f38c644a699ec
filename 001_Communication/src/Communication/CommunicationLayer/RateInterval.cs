namespace MeldaRo.Communication.CommunicationLayer
{
	#region using

	using System;

	using MeldaRo.Tools;

	#endregion

	/// <summary>
	/// A time interval that also elapses at a shorter rate while it runs, e.g. for asking again before the interval is over.
	/// </summary>
	internal sealed class RateInterval : TimeInterval
	{
		#region Fields

		private int myRateStartTicks;

		#endregion

		#region Public Properties

		public bool IsRateElapsed
		{
			get
			{
				return this.IsEnabled && Environment.TickCount - this.myRateStartTicks >= this.RateTicks;
			}
		}

		public int RateTicks { get; set; }

		#endregion

		#region Public Methods and Operators

		public override void Reset()
		{
			base.Reset();
			this.ResetRate();
		}

		public void ResetRate()
		{
			this.myRateStartTicks = Environment.TickCount;
		}

		#endregion
	}
}

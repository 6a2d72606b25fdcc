/*
 * Tracks a diagnostic run's state and progress percentage. The state changes only through
 * Completed, Process, Transfer and Reset, and each of these also resets or fills the percentage.
 * The percentage can also be set on its own.
 */
using System;

namespace Renlerix.Diagnostics.BasicDiagnostic
{
	/// <summary>
	/// Summary description for DiagnosticStatus.
	/// </summary>
	[Serializable]
	public class DiagnosticStatus
	{
		protected GeneralStates mCurrentState;
		protected int mPercentageComplete;

		public GeneralStates CurrentState
		{
			get{return mCurrentState;}
		}

		public int PercentageComplete
		{
			get{return mPercentageComplete;}
			set
			{
				// Out-of-range values are clamped rather than rejected, so 150 stores 100 and -5
				// stores 0.
				if(value < 0) 
				{
					mPercentageComplete = 0;
				}
				else if(value > 100)
				{
					mPercentageComplete = 100;
				}
				else
				{
					mPercentageComplete = value;
				}
			}
		}

		public DiagnosticStatus()
		{
			mCurrentState = GeneralStates.Idle;
			mPercentageComplete = 0;
		}

		public void Completed()
		{
			mCurrentState = GeneralStates.Completed;
			PercentageComplete = 100;
		}

		public void Process()
		{
			mCurrentState = GeneralStates.Processing;
			PercentageComplete = 0;
		}

		public void Transfer()
		{
			mCurrentState = GeneralStates.Transferring;
			PercentageComplete = 0;
		}

		public void Reset()
		{
			mCurrentState = GeneralStates.Idle;
			PercentageComplete = 0;
		}
	}
}

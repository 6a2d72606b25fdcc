using System.Threading;

namespace Renlerix.Utility
{
	/// <summary>
	/// Handler of ThreadTimer.Tick.
	/// </summary>
	public delegate void Tick();

	/// <summary>
	/// Raises Tick every Duration milliseconds on a background thread, from Start until Stop.
	/// Stop may be called from inside a Tick handler. The thread never keeps the process alive.
	/// </summary>
	public class ThreadTimer
	{
		protected int mDuration = 1000;
		protected Thread mThread;

		public event Tick Tick;

		/// <summary>
		/// Milliseconds between two ticks.
		/// </summary>
		public int Duration
		{
			get {return mDuration;}
			set {mDuration = value;}
		}

		public void Start()
		{
			lock (this)
			{
				if (mThread != null)
				{
					return;
				}
				mThread = new Thread(new ThreadStart(Run));
				mThread.IsBackground = true;
				mThread.Start();
			}
		}

		public void Stop()
		{
			lock (this)
			{
				mThread = null;
			}
		}

		/// <summary>
		/// Ticks until Stop, or until a later Start has handed the ticking to another thread.
		/// </summary>
		protected void Run()
		{
			Thread self = Thread.CurrentThread;
			while (true)
			{
				Thread.Sleep(mDuration);
				lock (this)
				{
					if (mThread != self)
					{
						return;
					}
				}
				Tick handler = Tick;
				if (handler != null)
				{
					handler();
				}
			}
		}
	}
}

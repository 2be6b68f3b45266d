using System;
using System.Diagnostics;

namespace SolriTo.Graphics
{
	/// <summary>
	/// Measures the time between two calls of Update, in seconds. While paused, Update gives a
	/// zero elapsed time.
	/// </summary>
	public class PerformanceCounter
	{
		Stopwatch m_stopwatch = new Stopwatch();
		float m_timeElapsed = 0.0f;

		/// <summary>
		/// Starts counting again; the next Update measures from here.
		/// </summary>
		public void Resume()
		{
			m_stopwatch.Reset();
			m_stopwatch.Start();
		}

		public void Pause()
		{
			m_stopwatch.Reset();
		}

		/// <summary>
		/// Takes the time since the previous Update (or Resume) and starts the next period.
		/// </summary>
		public void Update()
		{
			m_timeElapsed = (float)m_stopwatch.Elapsed.TotalSeconds;
			if (m_stopwatch.IsRunning)
			{
				m_stopwatch.Reset();
				m_stopwatch.Start();
			}
		}

		public float TimeElapsed
		{
			get { return m_timeElapsed; }
		}
	}
}

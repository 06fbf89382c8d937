/*
 * Measures elapsed wall-clock time in two ways, the total since creation or Reset and a lap since
 * the last GetElapsed call, and formats either one as compact "h m s" text.
 */
using System;

namespace solleno
{
	/// <summary>
	/// 시간 측정용 Class.
	/// </summary>
	internal class ElapedTime
	{
		private DateTime _begin;
		/// <summary>
		/// The lap start, which moves forward on each GetElapsed call.
		/// </summary>
		private DateTime _check;

		public ElapedTime()
		{
			_begin = _check = DateTime.Now;
		}

		public void Reset()
		{
			_begin = _check = DateTime.Now;
		}

		public TimeSpan GetTotalElapsed()
		{
			return DateTime.Now.Subtract(_begin);
		}

		/// <summary>
		/// Each call starts a new lap, so two calls in a row split the time between them.
		/// </summary>
		public TimeSpan GetElapsed()
		{
			TimeSpan ts = DateTime.Now.Subtract(_check);
			_check = DateTime.Now;
			return ts;
		}

		public string GetFormmatedTotalElapsed()
		{
			TimeSpan ts = GetTotalElapsed();
			return GetFormatedTs(ts);
		}

		public string GetFormmatedElapsed()
		{
			TimeSpan ts = GetElapsed();
			return GetFormatedTs(ts);
		}

		private string GetFormatedTs(TimeSpan ts)
		{
			// Fractional seconds are truncated: 3725.9 s becomes 3725, which gives 1h2m5s, and 125
			// s gives 2m5s.
			int nSec = (int)ts.TotalSeconds;
			if (nSec < 60)
				return string.Format("{0}s", nSec);
			else if (ts.TotalSeconds < 3600)
				return string.Format("{0}m{1}s", nSec / 60, nSec % 60);
			else
			{
				int nH = nSec / 3600;
				int nM = (nSec % 3600) / 60;
				int nS = (nSec % 3600) % 60;
				return string.Format("{0}h{1}m{2}s", nH, nM, nS);
			}
		}
	}
}

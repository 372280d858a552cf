using System;

namespace ru.alvivex.multiplayer_cars.Utils
{
	public class TimeUtils
	{
		public static uint EpochNow
		{
			get
			{
				// The cast drops fractional seconds.
				return (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
			}
		}

		/// <summary>
		/// Formats as hours:minutes:seconds, e.g. 3725 gives 01:02:05; whole days are not shown, so
		/// 90000 gives 01:00:00.
		/// </summary>
		public static string format(double timeInSeconds)
		{
			TimeSpan t = TimeSpan.FromSeconds( timeInSeconds );

			return string.Format("{0:D2}:{1:D2}:{2:D2}", 
				t.Hours, 
				t.Minutes, 
				t.Seconds);
		}
	}				
}

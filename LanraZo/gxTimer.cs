/*
 * Counts a float duration down through Update; Expired is true once TimeLeft reaches zero or
 * below, and Reset restores the stored duration.
 */
namespace LanraZo
{
	public class gxTimer
	{
		public float TimerVal;
		public float TimeLeft;

		public bool Expired { get { if (TimeLeft <= 0.0f) return true; return false; } }

		public gxTimer()
		{
		}
		public gxTimer(float timerVal)
		{
			TimeLeft = TimerVal = timerVal;
		}

		public void Reset()
		{
			TimeLeft = TimerVal;
		}
		public void Reset(float timerVal)
		{
			TimeLeft = TimerVal = timerVal;
		}
		public void Update(float elapsed)
		{
			TimeLeft -= elapsed;
		}
	}
}

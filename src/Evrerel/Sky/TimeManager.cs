namespace Evrerel.Sky {
	/// <summary>
	/// The simulation's clock: the current Julian date (TDB), now unless set.
	/// </summary>
	public class TimeManager {
		static TimeManager instance;

		public double JD = TimeUtils.GetNowJD();

		public static TimeManager Instance {
			get {
				if (instance == null) {
					instance = new TimeManager();
				}
				return instance;
			}
		}
	}
}

/*
 * Times named code sections, once per process. Start restarts a reusable stopwatch for the section
 * and stores its limit; Stop logs the elapsed microseconds to Unity's log when they exceed that
 * limit.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Evrerel {
	/// <summary>
	/// Times named sections; a section that runs longer than its limit in microseconds is logged.
	/// </summary>
	public class TimeLogger {
		static TimeLogger instance;

		readonly Dictionary<string, Stopwatch> watches = new Dictionary<string, Stopwatch>();
		readonly Dictionary<string, int> limits = new Dictionary<string, int>();

		public static TimeLogger Instance {
			get {
				if (instance == null) {
					instance = new TimeLogger();
				}
				return instance;
			}
		}

		public void Start(string section, int limitMicroseconds) {
			Stopwatch watch;
			if (!watches.TryGetValue(section, out watch)) {
				watch = watches[section] = new Stopwatch();
			}
			// Each Start replaces the limit, and Restart begins the timing again from zero.
			limits[section] = limitMicroseconds;
			watch.Restart();
		}

		public void Stop(string section) {
			Stopwatch watch;
			// Stop is ignored for a section never started.
			if (watches.TryGetValue(section, out watch)) {
				watch.Stop();
				// For example, 2.5 ms becomes 2500 µs, which is logged under a limit of 2000.
				var us = watch.Elapsed.TotalMilliseconds * 1000;
				if (us > limits[section]) {
					UnityEngine.Debug.Log(string.Format("{0} took {1:F0} µs", section, us));
				}
			}
		}
	}
}

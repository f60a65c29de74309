/*
 * Gives user feedback: Feedback calls Haptic when Device.Model starts with "iPhone9", and
 * otherwise vibrates through Handheld.Vibrate.
 */
using UnityEngine;

namespace Evrerel
{
	public class FeedbackEngine
	{
		public FeedbackEngine ()
		{
		}

		public static void Feedback()
		{
			if (HapticAvailable())
			{
				Haptic();
			}
			else
			{
				Vibrate();
			}
		}

		public static void Prepare()
		{
			if (HapticAvailable())
			{
			}
		}

		public static void Vibrate()
		{
			Handheld.Vibrate ();
		}

		public static void Haptic ()
		{
		}

		public static bool HapticAvailable ()
		{
			return Device.Model.StartsWith ("iPhone9");
		}
	}
}

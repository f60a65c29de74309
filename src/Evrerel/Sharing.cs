using System;
using UnityEngine;

namespace Evrerel {
	/// <summary>
	/// Sharing through the device: a mail is handed to the mail composer with a mailto link, and the
	/// sharing is reported done once it is handed over.
	/// </summary>
	public class Sharing {
		public enum SharingMode {
			Email
		}

		public enum SharingResult {
			Success,
			Failed
		}

		static Sharing instance;

		public event Action<SharingMode, SharingResult> onSharingFinished;

		public static Sharing Instance {
			get {
				if (instance == null) {
					instance = new Sharing();
				}
				return instance;
			}
		}

		public void ShareEmail(string body, string attachment, string subject, string recipient) {
			Application.OpenURL("mailto:" + recipient + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
			if (onSharingFinished != null) {
				onSharingFinished(SharingMode.Email, SharingResult.Success);
			}
		}
	}
}

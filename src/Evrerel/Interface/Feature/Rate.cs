using System;
using Evrerel.Service;

namespace Evrerel.Interface.Feature {
	/// <summary>
	/// The rating dialog: five star buttons choose 1 to 5, the OK button submits the choice and the
	/// cancel button submits 0. OnSubmitWithValue gets the stars; OnSubmit gets what they mean: 4
	/// or 5 a like, fewer a rating without feedback yet, 0 an ignored prompt.
	/// </summary>
	public class Rate : Alert {
		public Action<RateNotificationCenter.UserActionType> OnSubmit;
		public Action<int> OnSubmitWithValue;
		public Button[] stars = new Button[5];

		public int value { get; private set; }

		public override void Awake() {
			base.Awake();
			for (int i = 0; i < stars.Length; i++) {
				var star = i + 1;
				stars[i].OnButtonClick = _ => value = star;
			}
		}

		protected override void Press(string who) {
			var rating = who == "ok" ? value : 0;
			value = 0;
			var submit = OnSubmit;
			var submitWithValue = OnSubmitWithValue;
			OnSubmit = null;
			OnSubmitWithValue = null;
			if (submit == null && submitWithValue == null) {
				Close();
			}
			if (submitWithValue != null) {
				submitWithValue(rating);
			}
			if (submit != null) {
				submit(rating >= 4 ? RateNotificationCenter.UserActionType.Like : rating > 0 ? RateNotificationCenter.UserActionType.NoFeedback : RateNotificationCenter.UserActionType.Ignore);
			}
		}
	}
}

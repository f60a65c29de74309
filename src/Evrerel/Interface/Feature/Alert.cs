using System;

namespace Evrerel.Interface.Feature {
	/// <summary>
	/// A dialog with a title, a text and an OK button, and a cancel button unless its title is null.
	/// OnAlert gets the button pressed: "ok" or "cancel"; with no one to tell, the dialog closes.
	/// </summary>
	public class Alert : Panel {
		public string type;
		public Action<string> OnAlert;

		public SpriteText titleText;
		public SpriteText messageText;
		public Button okButton;
		public Button cancelButton;

		public virtual void Awake() {
			okButton.OnButtonClick = _ => Press("ok");
			cancelButton.OnButtonClick = _ => Press("cancel");
		}

		public string Title {
			get { return titleText.Text; }
			set { titleText.Text = value; }
		}

		public string Text {
			get { return messageText.Text; }
			set { messageText.Text = value; }
		}

		public string OkTitle {
			get { return Label(okButton).Text; }
			set { Label(okButton).Text = value; }
		}

		public string CancelTitle {
			get { return cancelButton.gameObject.activeSelf ? Label(cancelButton).Text : null; }
			set {
				cancelButton.SetActive(value != null);
				Label(cancelButton).Text = value ?? string.Empty;
			}
		}

		/// <summary>
		/// Lays its controls out on the screen, each by its anchor.
		/// </summary>
		protected override void Update() {
			base.Update();
			Control.LayoutChildren(transform, null);
		}

		static SpriteText Label(Button button) {
			return button.normalControl as SpriteText;
		}

		protected virtual void Press(string who) {
			if (OnAlert != null) {
				OnAlert(who);
			} else {
				Close();
			}
		}

		/// <summary>
		/// Back cancels, or presses OK on a one-button alert.
		/// </summary>
		public override void OnBackButtonPressed() {
			Press(cancelButton.gameObject.activeSelf ? "cancel" : "ok");
		}
	}
}

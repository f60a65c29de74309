using System;
using UnityEngine;

namespace Evrerel.Interface {
	/// <summary>
	/// A modal screen that opens and closes in a short animation, closed → opening → opened →
	/// closing → closed, with an event around each change. It is inactive while closed.
	/// </summary>
	public class Panel : MonoBehaviour {
		enum State {
			Closed,
			Opening,
			Opened,
			Closing
		}

		public float animationTime = 0.25f;
		public Vector2 size;

		State state = State.Closed;
		readonly AnimatedFloat progress = new AnimatedFloat();

		public event Action<Panel> OnWillOpen;
		public event Action<Panel> OnDidOpen;
		public event Action<Panel> OnWillClose;
		public event Action<Panel> OnDidClose;

		public bool IsOpened { get { return state == State.Opened; } }
		public bool IsOpening { get { return state == State.Opening; } }
		public bool IsClosed { get { return state == State.Closed; } }
		public bool IsAnimating { get { return state == State.Opening || state == State.Closing; } }

		/// <summary>
		/// How far open the panel is, from 0 to 1.
		/// </summary>
		public float OpenProgress { get { return progress.Current; } }

		/// <summary>
		/// The tag offered to the rate and notice centres when the panel closes: its kind.
		/// </summary>
		public virtual string NotificationTag { get { return GetType().Name; } }

		public void Open() {
			if (state == State.Opened || state == State.Opening) {
				return;
			}
			gameObject.SetActive(true);
			InitSize();
			state = State.Opening;
			OnWillOpen.Raise(this);
			progress.StartAnimation(1, progress.Current, Curve.NonLinear, animationTime);
		}

		public void Close() {
			if (state == State.Closed || state == State.Closing) {
				return;
			}
			state = State.Closing;
			OnWillClose.Raise(this);
			progress.StartAnimation(0, progress.Current, Curve.NonLinear, animationTime);
		}

		/// <summary>
		/// Fits the panel to the screen.
		/// </summary>
		public virtual void InitSize() {
			size = new Vector2(Screen.width, Screen.height);
		}

		public virtual void OnBackButtonPressed() {
			Close();
		}

		protected virtual void Update() {
			if (!progress.Processing) {
				return;
			}
			progress.Update(Time.deltaTime);
			if (progress.Processing) {
				return;
			}
			if (state == State.Opening) {
				state = State.Opened;
				OnDidOpen.Raise(this);
			} else if (state == State.Closing) {
				state = State.Closed;
				gameObject.SetActive(false);
				OnDidClose.Raise(this);
			}
		}
	}
}

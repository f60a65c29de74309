using System;

namespace Evrerel {
	/// <summary>
	/// A value animated from one end to the other over a duration, stepped by Update. It lands
	/// exactly on its target; the target may be changed while it runs.
	/// </summary>
	public abstract class Animated<T> {
		T from;
		public T target;
		float duration, time;
		Curve curve;

		public Action OnFinish;

		public bool Processing { get; private set; }

		public T Current { get; private set; }

		/// <summary>
		/// The share of the duration still to run, from 1 at the start to 0 at the end.
		/// </summary>
		public float PartLeft {
			get { return Processing && duration > 0 ? 1 - time / duration : 0; }
		}

		public void StartAnimation(T to, T from, Curve curve, float duration) {
			this.from = from;
			target = to;
			this.curve = curve;
			this.duration = duration;
			time = 0;
			Current = from;
			Processing = true;
		}

		public T Update(float dt) {
			if (Processing) {
				time += dt;
				if (time >= duration) {
					Current = target;
					Processing = false;
					// After Processing is cleared, so that OnFinish may start the next animation.
					if (OnFinish != null) {
						OnFinish();
					}
				} else {
					var k = time / duration;
					Current = Lerp(from, target, curve == Curve.NonLinear ? k * k * (3 - 2 * k) : k);
				}
			}
			return Current;
		}

		protected abstract T Lerp(T a, T b, float k);
	}
}

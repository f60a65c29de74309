using System;
using System.Collections.Generic;

namespace Evrerel {
	/// <summary>
	/// Values computed per key, with a way to tell when a key's value has changed.
	/// </summary>
	public class Cache<TKey, TArg, TValue> {
		readonly Func<TKey, TArg, TValue> compute;
		readonly Dictionary<TKey, TValue> values = new Dictionary<TKey, TValue>();

		public Cache(Func<TKey, TArg, TValue> compute) {
			this.compute = compute;
		}

		/// <summary>
		/// Computes the key's value again and keeps it; true when it differs from the kept one, or
		/// on the first call.
		/// </summary>
		public bool IsNew(TKey key, TArg arg) {
			var value = compute(key, arg);
			TValue old;
			var changed = !values.TryGetValue(key, out old) || !EqualityComparer<TValue>.Default.Equals(old, value);
			values[key] = value;
			return changed;
		}

		public TValue CachedData(TKey key, TArg arg) {
			TValue value;
			if (!values.TryGetValue(key, out value)) {
				value = values[key] = compute(key, arg);
			}
			return value;
		}
	}
}

using System;
using System.Collections.Generic;

namespace Weaverbird.Logic {
	/// <summary>
	/// Each mutating member raises ModifyDone after the base operation has finished. A base
	/// exception therefore skips the notification.
	/// </summary>
	public class EventDictionaryAdapter<T, U, V> : DictionaryAdapter<T, U, V> {

		public EventDictionaryAdapter(IDictionary<T, V> adaptedTo, IFreeTypeTranslator<U, V> translator)
			: base (adaptedTo, translator) {}

		/// <summary>
		/// An event that's fired when this collection has been modified.
		/// </summary>
		public event Action<DictionaryUpdate, T, U> ModifyDone;

		/// <summary>
		/// Adds a new item to the current collection.
		/// </summary>
		/// <param name="item">The key-value tuple.</param>
		public override void Add(KeyValuePair<T, U> item) {
			base.Add(item);
			// The null check skips the call when nobody is subscribed.
			if (this.ModifyDone != null) {
				this.ModifyDone(DictionaryUpdate.Add, item.Key, item.Value);
			}
		}

		/// <summary>
		/// Adds a new pair of {key, value}.
		/// </summary>
		/// <param name="key">The key of the pair.</param>
		/// <param name="value">The value of the pair.</param>
		public override void Add(T key, U value) {
			base.Add(key, value);
			if (this.ModifyDone != null) {
				this.ModifyDone(DictionaryUpdate.Add, key, value);
			}
		}

		/// <summary>
		/// Clears the entire collection.
		/// </summary>
		public override void Clear() {
			base.Clear();
			if (this.ModifyDone != null) {
				// Clear, SetRange and the BaseDict change carry default key and value, because no
				// single pair describes them.
				this.ModifyDone(DictionaryUpdate.Clear, default(T), default(U));
			}
		}

		/// <summary>
		/// Removes the element [key, value] from this collection.
		/// </summary>
		/// <param name="item">The key/value pair to remove. Be careful. The value has to exactely match what's in the
		/// inner collection.</param>
		/// <returns>True if the element has been successfully removed.</returns>
		public override bool Remove(KeyValuePair<T, U> item) {
			var ret = base.Remove(item);
			// The notification fires even when nothing was removed. Listeners must check the key
			// or the dictionary themselves.
			if (this.ModifyDone != null) {
				this.ModifyDone(DictionaryUpdate.Remove, item.Key, item.Value);
			}
			return ret;
		}

		/// <summary>
		/// Retrieves an object of getType U corresponding to the object of given key that was recorded in this collection.
		/// Or records a new combination of the kind [t,u].
		/// </summary>
		/// <param name="key">The key T object.</param>
		/// <returns>The U object recorded previoulsy or that is being recorded now.</returns>
		public override U this[T key] {
			// Only the setter is overridden. The getter is inherited from the base class.
			set {
				base[key] = value;
				if (this.ModifyDone != null) {
					this.ModifyDone(DictionaryUpdate.Set, key, value);
				}
			}
		}

		/// <summary>
		/// Removes a pair from a dictionary.
		/// </summary>
		/// <param name="key">The key to remove.</param>
		/// <returns>True if the operation was successful</returns>
		public override bool Remove(T key) {
			var ret = base.Remove(key);
			if (this.ModifyDone != null) {
				// Removal by key reports default(U), because the removed value is not read.
				this.ModifyDone(DictionaryUpdate.Remove, key, default(U));
			}
			return ret;
		}

		/// <summary>
		/// Sets a few objects in this collection and notifies once.
		/// </summary>
		public virtual void SetRange(IEnumerable<KeyValuePair<T, U>> target) {
			foreach (var kv in target) {
				// The base indexer is used, so each pair is stored without an event of its own.
				// One SetRange event is raised after the loop.
				base[kv.Key] = kv.Value;
			}
			if (this.ModifyDone != null) {
				this.ModifyDone(DictionaryUpdate.SetRange, default(T), default(U));
			}
		}

		/// <summary>
		/// Sets the base dictionary adapted by this class and notifies the user that this action has been performed.
		/// </summary>
		public override IDictionary<T, V> BaseDict {
			set {
				base.BaseDict = value;
				if (this.ModifyDone != null) {
					// Swapping the whole dictionary is reported as Mixed, because adds, removals
					// and changes can all happen at once.
					ModifyDone(DictionaryUpdate.Mixed, default(T), default(U));
				}
			}
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;

namespace Weaverbird.Logic {
	/// <summary>
	/// This shows an IDictionary&lt;T, V&gt; as an IDictionary&lt;T, U&gt;. Keys pass through
	/// unchanged, and only values go through the translator.
	/// </summary>
	public class DictionaryAdapter<T, U, V> : IDictionary<T, U> {
		/// <summary>
		/// An internal reference to the adapting dictionary.
		/// </summary>
		private IDictionary<T, V> _adaptedTo;

		/// <summary>
		/// An internal reference to the information exchanger between two types.
		/// </summary>
		private readonly IFreeTypeTranslator<U, V> _interpreter;

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="adaptedTo">The adapting dictionary.</param>
		/// <param name="translator">The information exchanger</param>
		public DictionaryAdapter(IDictionary<T, V> adaptedTo, IFreeTypeTranslator<U, V> translator) {
			if (adaptedTo == null || translator == null) {
				throw new ArgumentNullException();
			}
			this._adaptedTo = adaptedTo;
			_interpreter = translator;
		}
		
		/// <summary>
		/// The translator that helps us manage the translation required between the enclosed dictionary and us.
		/// </summary>
		public IFreeTypeTranslator<U, V> Interpreter {
			get { return _interpreter; }
		}

		/// <summary>
		/// Expose the current transition-dictionary.
		/// </summary>
		public virtual IDictionary<T, V> BaseDict {
			get { return this._adaptedTo; }
			set {
				if (value == null) {
					throw new ArgumentNullException(); }
					this._adaptedTo = value;
				}
		}

		/// <summary>
		/// Adds a new element with [key, value]
		/// </summary>
		/// <param name="key">The key object of the dictionary.</param>
		/// <param name="value">The value object of the dictionary.</param>
		public virtual void Add(T key, U value) {
			// The value is translated before insertion. A duplicate key throws from the underlying
			// dictionary.
			this._adaptedTo.Add(key, this._interpreter.Retrieve(value));
		}

		/// <summary>
		/// Determines whether the IDictionary<TKey, TValue> contains an element of 
		/// the given key.
		/// </summary>
		/// <param name="key">The key to locate in the IDictionary<TKey, TValue>.</param>
		/// <returns>True if the IDictionary<TKey, TValue> contains an element with the specified key; otherwise, false.</returns>
		public bool ContainsKey(T key) {
			return this._adaptedTo.ContainsKey(key);
		}

		/// <summary>
		/// Returns the Keys currently used by the dictionary.
		/// </summary>
		public ICollection<T> Keys {
			// The key collection is the underlying one, returned as it is. Keys are never
			// translated.
			get { return this._adaptedTo.Keys; }
		}

		/// <summary>
		/// Removes the element of the given key.
		/// </summary>
		public virtual bool Remove(T key) {
			return this._adaptedTo.Remove(key);
		}

		/// <summary>
		/// On a miss, value is default(U) and the translator is not called.
		/// </summary>
		public bool TryGetValue(T key, out U value) {
			V obj;
			if (this._adaptedTo.TryGetValue(key, out obj)) {
				value = this._interpreter.Retrieve(obj);
				return true;
			} else {
				value = default(U);
				return false;
			}
		}

		public ICollection<U> Values {
			// A new adapter is built on every access. It is a live view over the underlying
			// Values, so it sees later changes.
			get { return new CollectionAdapter<U, V>(_adaptedTo.Values, this._interpreter); }
		}

		/// <summary>
		/// Retrieves an object of getType U corresponding to the object of given key that was recorded in this collection.
		/// Or records a new combination of the kind [t,u].
		/// </summary>
		/// <param name="key">The key T object.</param>
		/// <returns>The U object recorded previoulsy or that is being recorded now.</returns>
		public virtual U this[T key] {
			get {
				// A missing key throws KeyNotFoundException from the underlying dictionary before
				// any translation happens.
				return this._interpreter.Retrieve(this._adaptedTo[key]);
			}
			set {
				// This stores the translated value, and it adds or overwrites the entry as the
				// underlying indexer does.
				this._adaptedTo[key] = this._interpreter.Retrieve(value);
			}
		}

		/// <summary>
		/// Adds a new item to the current collection.
		/// </summary>
		/// <param name="item">The key-value tuple.</param>
		public virtual void Add(KeyValuePair<T, U> item) {
			this._adaptedTo.Add(item.Key, this._interpreter.Retrieve(item.Value));
		}

		/// <summary>
		/// Clears the entire collection.
		/// </summary>
		public virtual void Clear() {
			this._adaptedTo.Clear();
		}

		/// <summary>
		/// Returns true if the passed element is part of the collection.
		/// </summary>
		/// <param name="item">The key and the value of the collection to find.</param>
		/// <returns>True if the passed KVP is in the collection. </returns>
		public bool Contains(KeyValuePair<T, U> item) {
			// difficult to interpret but simple : adapt the kvp in the convenient getType and return the result of the function
			return this._adaptedTo.Contains(new KeyValuePair<T, V>(item.Key, this._interpreter.Retrieve(item.Value)));
		}

		/// <summary>
		/// Copies the pairs of this collection in the given array at the given index.
		/// </summary>
		/// <param name="array">The array where the objects of the collection will be pushed.</param>
		/// <param name="arrayIndex">The index at which the objects will be pushed in the target array.</param>
		public void CopyTo(KeyValuePair<T, U>[] array, int arrayIndex) {
			foreach (var v in this._adaptedTo) {
				// The array must have room for Count pairs from arrayIndex. There is no bounds
				// check before writing.
				array[arrayIndex++] = new KeyValuePair<T, U>(v.Key, this._interpreter.Retrieve(v.Value));
			}
		}

		/// <summary>
		/// Exposes the count of this collection.
		/// </summary>
		public int Count {
			get { return this._adaptedTo.Count; }
		}

		/// <summary>
		/// Exposes whether the collection is readonly.
		/// </summary>
		public bool IsReadOnly {
			get { return this._adaptedTo.IsReadOnly; }
		}

		/// <summary>
		/// Removes the element [key, value] from this collection.
		/// </summary>
		/// <param name="item">The key/value pair to remove. Be careful. The value has to exactely match what's in the
		/// inner collection.</param>
		/// <returns>True if the element has been successfully removed.</returns>
		public virtual bool Remove(KeyValuePair<T, U> item) {
			// The pair is removed only if the translated value matches the stored V under the
			// underlying dictionary's pair equality.
			return this._adaptedTo.Remove(new KeyValuePair<T, V>(item.Key, this._interpreter.Retrieve(item.Value)));
		}

		/// <summary>
		/// Builds an Enumerator to enumerate this collection.
		/// </summary>
		/// <returns>An Enumerator.</returns>
		public IEnumerator<KeyValuePair<T, U>> GetEnumerator() {
			foreach (var e in this._adaptedTo) {
				// Values are translated on each step, so every enumeration calls the translator
				// once per entry.
				yield return new KeyValuePair<T, U>(e.Key, this._interpreter.Retrieve(e.Value));
			}
		}

		/// <summary>
		/// Returns a non-generic enumerator over this collection.
		/// </summary>
		/// <returns>An IEnumerator object enabling enumerating the current collection.</returns>
		IEnumerator IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Weaverbird.Logic {
	/// <summary>
	/// Adapts one collection of a given type to another collection of another given type and an interpretor.
	/// </summary>
	/// <typeparam name="T">The adapted type</typeparam>
	/// <typeparam name="U">The adapting type</typeparam>
	public class CollectionAdapter<T, U> : ICollection<T> {
		/// <summary>
		/// An internal reference to the adapting collection.
		/// </summary>
		readonly ICollection<U> adaptedTo;

		/// <summary>
		/// An internal reference to the information exchanger between two types.
		/// </summary>
		readonly IFreeTypeTranslator<T, U> translator;

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="baseCollection">The adapting collection.</param>
		/// <param name="translator">The information exchanger</param>
		public CollectionAdapter(ICollection<U> baseCollection, IFreeTypeTranslator<T, U> translator) {
			// Both arguments are required. A null collection or translator is rejected here, so no
			// member below has to check them again.
			if (baseCollection == null || translator == null) {
				throw new ArgumentNullException();
			}
			this.adaptedTo = baseCollection;
			this.translator = translator;
		}

		/// <summary>
		/// Note that this method is subject to exception if U objects cannot be retrieved from the given T objects.
		/// </summary>
		/// <param name="item">The T object delegated.</param>
		public void Add(T item) {
			// Each T is translated into a U before it is stored. If the translator cannot produce
			// a U, the exception comes through and the underlying collection is left unchanged.
			this.adaptedTo.Add(this.translator.Retrieve(item));
		}

		/// <summary>
		/// Clears the entire collection.
		/// </summary>
		public void Clear() {
			this.adaptedTo.Clear();
		}

		/// <summary>
		/// Note that this method is subject to exception if U objects cannot be retrieved from the given T objects.
		/// </summary>
		/// <param name="item">The T object delegated.</param>
		/// <returns>True if the object is in the collection, false otherwise.</returns>
		public bool Contains(T item) {
			// Membership is decided by the underlying collection's equality on the translated U,
			// not by T equality.
			return this.adaptedTo.Contains(this.translator.Retrieve(item));
		}

		/// <summary>
		/// Copy the current collection in the given array, starting at the given index.
		/// </summary>
		public void CopyTo(T[] array, int arrayIndex) {
			// No bounds check is made here. The array needs Count free slots from arrayIndex, or
			// the indexer throws partway through after some slots have been written.
			foreach (var u in this.adaptedTo) {
				array[arrayIndex++] = this.translator.Retrieve(u);
			}
		}

		/// <summary>
		/// Exposes the count of the collection.
		/// </summary>
		public int Count {
			// Count and IsReadOnly come straight from the underlying collection, so they reflect
			// changes made to it through other references.
			get { return this.adaptedTo.Count; }
		}

		/// <summary>
		/// Exposes whether the collection is readonly.
		/// </summary>
		public bool IsReadOnly {
			get { return this.adaptedTo.IsReadOnly; }
		}

		/// <summary>
		/// Note that this method is subject to exception if U objects cannot be retrieved from the given T objects.
		/// </summary>
		/// <param name="item">The T object delegated.</param>
		/// <returns>True if the object retrieved in U has been Removed.</returns>
		public bool Remove(T item) {
			return this.adaptedTo.Remove(this.translator.Retrieve(item));
		}

		/// <summary>
		/// Returns an enumerators over the T objects of the collection.
		/// </summary>
		/// <returns>An IEnumerator of T.</returns>
		public IEnumerator<T> GetEnumerator() {
			// Each step translates a fresh T, so repeated enumeration can yield different T
			// instances for the same stored U.
			foreach (var nativeObject in this.adaptedTo) {
				yield return this.translator.Retrieve(nativeObject);
			}
		}

		/// <summary>
		/// Returns a non-generic enumerator over the T objects of the collection.
		/// </summary>
		/// <returns>An IEnumerator object enabling enumerating the current collection.</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}
	}
}

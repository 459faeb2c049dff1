using System;

namespace Weaverbird.Logic {
	/// <summary>
	/// An abstract inclusion representative predicate that's used ina few algorithms.
	/// </summary>
	/// <typeparam name="T">The type of object on which the predicate should take place.</typeparam>
	public abstract partial class InclusionPredicate<T> {
		/// <summary>
		/// Enables converting transparently a Func<T, bool> object to an inclusion predicate.
		/// </summary>
		/// <param name="find">The find.</param>
		/// <returns>
		/// The result of the operation.
		/// </returns>
		public static implicit operator InclusionPredicate<T>(Func<T, bool> find) {
			// The Func is wrapped, so a lambda can be passed wherever an InclusionPredicate<T> is
			// expected.
			return PredicateConverters.FromFunc<T>(find);
		}

		/// <summary>
		/// Enables converting transparently a Predicate<T> object to an inclusion predicate.
		/// </summary>
		/// <param name="predicat">The Predicate<T> getType to convert.</param>
		/// <returns>
		/// a new InclusionPredicate generic object.
		/// </returns>
		public static implicit operator InclusionPredicate<T>(Predicate<T> predicat) {
			return PredicateConverters.FromPredicate<T>(predicat);
		}

		/// <summary>
		/// This method is to overrid in descendents and must return true
		/// if the passed object has met the requirements of this predicate.
		/// </summary>
		/// <param name="x">The object to verify regarding the condition of this predicate</param>
		/// <returns>True if the object should be included.</returns>
		public abstract bool IsIn(T x);

		/// <summary>
		/// This method is to overrid in descendents and must return true
		/// if the passed object has NOT met the requirements of this predicate.
		/// </summary>
		/// <param name="x">The object to verify regarding the condition of this predicate.</param>
		/// <returns>True if the object should not be included.</returns>
		public virtual bool IsOut(T x) {
			// By default, IsOut is the exact negation of IsIn. An override can break this
			// symmetry.
			return !this.IsIn(x);
		}

		/// <summary>
		/// reInitializes this predicate. Only effects when the predicate conserves an internal state.
		/// </summary>
		public virtual void ReInitialize() { }
	}
}

using Weaverbird.Geometry;

namespace Weaverbird.Logic {
	/// <summary>
	/// An implementation of the interface ITypeTranslator where no effort is made to translate objects
	/// between types.
	/// </summary>
	/// <typeparam name="T">The type where no effort will be made to translate other objects.</typeparam>
	public struct VoidTranslator<T> : ITypeTranslator<T, T> where T: struct, Numbers.ICalculable<T>, IPrecisionEquatable<T> {

		/// <summary>
		/// This method simply returns what's passed as an argument.
		/// </summary>
		/// <param name="u">The object of type T to return.</param>
		/// <returns>The T u.</returns>
		public T Retrieve(T u) {
			// This is an identity translation, so the same value comes back unchanged.
			return u;
		}
	}
}

namespace Weaverbird.Numbers
{
	/// <summary>
	/// A sequence of numbers read by index, for example one weight per valence or one distance per
	/// vertex.
	/// </summary>
	public abstract class INumberProvider
	{
		/// <summary>
		/// Size of the tables that lookup providers fill in advance; indices from here on are
		/// computed when asked for.
		/// </summary>
		public const int SuggestedLookUpSize = 32;

		/// <summary>
		/// The number of values, or -1 when the sequence is unbounded.
		/// </summary>
		public abstract int Count { get; }

		public abstract float this[int index] { get; }
	}
}

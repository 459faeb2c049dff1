using System;
using System.Collections.Generic;

namespace Weaverbird.Numbers
{
	/// <summary>
	/// Sorts an index array by the values it points to, leaving the values where they are.
	/// </summary>
	internal static class ImmutableSorter
	{
		internal enum SorterAlgorithm
		{
			QuickSort
		}

		/// <summary>
		/// Permutes indices so that values[indices[0]], values[indices[1]], ... ascend by comparer.
		/// Indices of equal values keep their relative order, so the result does not depend on the
		/// algorithm.
		/// </summary>
		public static void SortIndices<T>(T[] values, int[] indices, IComparer<T> comparer, SorterAlgorithm algorithm)
		{
			switch (algorithm)
			{
				case SorterAlgorithm.QuickSort:
					// Array.Sort is an introspective quicksort; the index tie-break makes the
					// order total, so its instability cannot show.
					Array.Sort( indices, delegate(int a, int b)
					{
						int result = comparer.Compare( values[a], values[b] );
						return result != 0 ? result : a.CompareTo( b );
					} );
					break;

				default:
					throw new ArgumentOutOfRangeException( "algorithm" );
			}
		}
	}
}

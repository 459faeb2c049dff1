using System.Collections.Generic;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;

namespace Weaverbird.Numbers
{
	public static class Functionals
	{
		public static void Swap<T>(ref T a, ref T b)
		{
			T temp = a;
			a = b;
			b = temp;
		}

		/// <summary>
		/// Yields source.VertexAt(order[0]), source.VertexAt(order[1]), and so on.
		/// </summary>
		public static IEnumerable<T> YieldOrder<T>(IReadOnlyVertex3fAggregate<T> source, int[] order)
			where T : struct, ICalculable<T>, IPrecisionEquatable<T>
		{
			for (int i = 0; i < order.Length; i++)
				yield return source.VertexAt( order[i] );
		}

		/// <summary>
		/// Copies the items into a new list typed as their base type TOut.
		/// </summary>
		public static List<TOut> GatherAs<TOut, TIn>(IEnumerable<TIn> items) where TIn : TOut
		{
			List<TOut> list = new List<TOut>();
			foreach (TIn item in items)
				list.Add( item );
			return list;
		}
	}
}

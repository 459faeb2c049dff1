/*
 * Lazily enumerates a read-only vertex aggregate's vertices by index, in order from zero.
 */
using System.Collections.Generic;
using Weaverbird.Numbers;
using Weaverbird.Geometry.IPoints;

namespace Weaverbird.Geometry.IPoints
{
	public static class VertexExtensions
	{
		public static IEnumerable<T> GetVertices<T>(this IReadOnlyVertex3fAggregate<T> v) where T : IPrecisionEquatable<T>, ICalculable<T>
		{
			// VertexLength is re-read on each step, and a zero length yields nothing.
			for (int i = 0; i < v.VertexLength; i++)
				yield return v.VertexAt(i);
		}
	}
}

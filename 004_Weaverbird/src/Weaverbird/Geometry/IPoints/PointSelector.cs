using System.Collections.Generic;
using Weaverbird.Numbers;

namespace Weaverbird.Geometry.IPoints
{
	internal static class PointSelector
	{
		/// <summary>
		/// The index of the point nearest to target; the first one on a tie, -1 for an empty list.
		/// </summary>
		public static int FindClosestIndex<TList, TPoint>(TList points, TPoint target)
			where TList : IList<TPoint>
			where TPoint : struct, ICalculable<TPoint>
		{
			int closest = -1;
			double smallest = double.PositiveInfinity;
			for (int i = 0; i < points.Count; i++)
			{
				double distance = target.DistanceToSquaredP( points[i] );
				if (closest == -1 || distance < smallest)
				{
					closest = i;
					smallest = distance;
				}
			}
			return closest;
		}
	}
}

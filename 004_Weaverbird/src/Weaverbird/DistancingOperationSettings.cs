/*
 * Static factory overloads that build DistancingOperationSettings<T> from an IWeshFactory, a
 * distance and, optionally, a thread policy and a pass count. Overloads without a pass count fix
 * it at 1. Overloads without a policy use ThreadPolice.HappyOne. A float distance is wrapped in a
 * SingleFloatProvider.
 */
using Weaverbird.Geometry.IPoints;
using Weaverbird.AbstractSupport;
using Weaverbird.Numbers;

namespace Weaverbird
{
	public static class DistancingOperationSettings
	{
		public static DistancingOperationSettings<T> Create<T>(IWeshFactory<T, Wb3fPoint> weshFactory, INumberProvider distance)
		{
			return new DistancingOperationSettings<T>(weshFactory, 1, distance, Threading.ThreadPolice.HappyOne);
		}
		public static DistancingOperationSettings<T> Create<T>(IWeshFactory<T, Wb3fPoint> weshFactory, float distance)
		{
			return Create(weshFactory, distance, Threading.ThreadPolice.HappyOne);
		}
		public static DistancingOperationSettings<T> Create<T>(IWeshFactory<T, Wb3fPoint> weshFactory, float distance, Threading.ThreadPolice threadPolice)
		{
			// An exact distance of 1 reuses SingleFloatProvider.One instead of allocating a new
			// provider; any other value, 0 included, gets its own provider.
			if (distance == 1)
				return new DistancingOperationSettings<T>(weshFactory, 1, SingleFloatProvider.One, threadPolice);

			return new DistancingOperationSettings<T>(weshFactory, 1, new SingleFloatProvider(distance), threadPolice);
		}
		public static DistancingOperationSettings<T> Create<T>(IWeshFactory<T, Wb3fPoint> weshFactory, INumberProvider distance, Threading.ThreadPolice threadPolice)
		{
			return new DistancingOperationSettings<T>(weshFactory, 1, distance, threadPolice);
		}
		/// <summary>
		/// Only this overload lets the caller choose the number of passes; a null distance is
		/// rejected by the constructor, not here.
		/// </summary>
		public static DistancingOperationSettings<T> Create<T>(IWeshFactory<T, Wb3fPoint> weshFactory, int numberOfPasses, INumberProvider distance, Threading.ThreadPolice threadPolice)
		{
			return new DistancingOperationSettings<T>(weshFactory, numberOfPasses, distance, threadPolice);
		}
	}
}

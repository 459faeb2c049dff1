/*
 * Operation settings that add a required distance provider to OperationSettings<T>. The base
 * always receives null for its two optional arguments and ENakedEdge.Fixed, so only factory,
 * passes, distance and thread policy vary.
 */
using System;
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Numbers;
using Weaverbird.Threading;

namespace Weaverbird
{
	public class DistancingOperationSettings<T> : OperationSettings<T>
	{
		INumberProvider numberProvider;

		public DistancingOperationSettings(IWeshFactory<T, Wb3fPoint> factory, int passes, INumberProvider distance, ThreadPolice threadPolice)
			: base(factory, passes, null, null, ENakedEdge.Fixed, threadPolice)
		{
			// The base constructor has already run by the time a null distance is rejected.
			if (distance == null)
			{
				throw new ArgumentNullException("distance");
			}
			this.numberProvider = distance;
		}
		public INumberProvider Distance { get { return numberProvider; } }
	}
}

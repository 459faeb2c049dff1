namespace Weaverbird.Numbers
{
	/// <summary>
	/// A centroid together with the area that weights it. Both are fields, so a combiner can
	/// accumulate into them in place.
	/// </summary>
	public struct AreaCentroid<T, U>
		where T : struct, ICalculable<T>
		where U : struct, ICalculable<U>
	{
		public T Centroid;

		public U Area;

		public AreaCentroid(T centroid, U area)
		{
			Centroid = centroid;
			Area = area;
		}
	}

	internal static class CentroidCalculator
	{
		public static AreaCentroid<T, U> Create<T, U>(T centroid, U area)
			where T : struct, ICalculable<T>
			where U : struct, ICalculable<U>
		{
			return new AreaCentroid<T, U>( centroid, area );
		}
	}
}

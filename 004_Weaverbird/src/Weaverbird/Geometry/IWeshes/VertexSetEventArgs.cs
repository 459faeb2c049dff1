using System;

namespace Weaverbird.Geometry.IWeshes
{
	/// <summary>
	/// Event data carrying a vertex and the index it was set at.
	/// </summary>
	public class VertexSetEventArgs<T> : EventArgs
	{
		private int location;

		private T point;

		public T Point
		{
			get
			{
				return this.point;
			}
		}

		public int Location
		{
			get
			{
				return this.location;
			}
		}

		public VertexSetEventArgs(int location, T point)
		{
			this.location = location;
			this.point = point;
		}
	}
}

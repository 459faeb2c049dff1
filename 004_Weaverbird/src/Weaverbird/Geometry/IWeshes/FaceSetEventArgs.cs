/*
 * Packs an integer location and a WeshFace into EventArgs data; the constructor fixes both, and
 * the properties only read them back.
 */
using Weaverbird.Geometry.IWeshes.Extensions;
using System;

namespace Weaverbird.Geometry.IWeshes
{
	public class FaceSetEventArgs : EventArgs
	{
		private int location;

		private WeshFace face;

		public WeshFace Face
		{
			get
			{
				return this.face;
			}
		}

		public int Location
		{
			get
			{
				return this.location;
			}
		}

		public FaceSetEventArgs(int location, WeshFace face)
		{
			this.location = location;
			this.face = face;
		}
	}
}

/*
 * Holds one helper that copies the faces listed by index from a mesh into a new mesh that takes
 * all its vertices, then compacts it. The Obsolete error flag makes any call fail to compile.
 */
using System;
using System.Collections.Generic;
using Weaverbird.Topology;
using Weaverbird.Geometry;

namespace Weaverbird
{
	public static class WbStaticSimple
	{
		[Obsolete("Should not be used", true)]
		public static RMA.OpenNURBS.OnMesh WbExtractMesh(List<int> n, RMA.OpenNURBS.OnMesh m)
		{
			OnMeshWesh2 meshWesh = new OnMeshWesh2(n.Count, m.VertexCount());
			meshWesh.ReplaceVertexArray(m.m_V);
			for (int i = 0; i < n.Count; i++)
			{
				meshWesh.SetFaceFromOnMesh(i, m.m_F[n[i]]);
			}
			RMA.OpenNURBS.OnMesh mesh = meshWesh.Content;
            mesh.Compact();
            return mesh;
		}

	}
}

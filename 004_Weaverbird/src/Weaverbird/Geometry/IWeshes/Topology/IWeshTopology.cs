using System.Collections.Generic;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Numbers;

namespace Weaverbird.Geometry.IWeshes.Topology
{
    /// <summary>
    /// Connectivity tables shared by every topology. Subclasses fill the arrays; blocks of the
    /// shared index lists are addressed by the start and count kept in each vertex, edge and face.
    /// </summary>
    internal abstract class IWeshTopology : IPrecisionEquatable
    {
        protected IReadOnlyFacesAggregate _facesAggregate;
        protected TopologyVertex[] _vertices;
        protected int[] _vertexVertexIndices;
        protected HalfEdge[] _edges;
        protected int[] _edgeFacesIndices;
        protected int[] _vertexEdgesIndices;
        protected TopologyFace[] _faces;
        /// <summary>
        /// Each slot packs (edge + 1) shifted left by one with the reversed flag in bit 0, so an
        /// unset slot reads back as edge -1.
        /// </summary>
        protected uint[] _facesEdgesIndices;
        protected bool _isValid;

        protected IWeshTopology(IReadOnlyFacesAggregate faces)
        {
            _facesAggregate = faces;
        }

        /// <summary>
        /// Shares all arrays of the other topology, so both present the same connectivity.
        /// </summary>
        protected IWeshTopology(IWeshTopology other)
        {
            _facesAggregate = other._facesAggregate;
            _vertices = other._vertices;
            _vertexVertexIndices = other._vertexVertexIndices;
            _edges = other._edges;
            _edgeFacesIndices = other._edgeFacesIndices;
            _vertexEdgesIndices = other._vertexEdgesIndices;
            _faces = other._faces;
            _facesEdgesIndices = other._facesEdgesIndices;
            _isValid = other._isValid;
        }

        public abstract bool? IsClosed { get; }

        /// <summary>
        /// Maps an input vertex index to its topology vertex.
        /// </summary>
        public abstract int GetTopologyVertexIndex(int vertex);

        /// <summary>
        /// The topology vertex at the given corner of a face.
        /// </summary>
        public abstract int GetVertexNeighbourAt(int face, int position);

        public abstract bool SetOrComputeIsClosed(bool? isClosed);

        public int VertexLength
        {
            get { return _vertices.Length; }
        }

        public int VertexCount
        {
            get { return _vertices.Length; }
        }

        /// <summary>
        /// True once input vertices were merged; otherwise the source's own state.
        /// </summary>
        public bool? IsWelded
        {
            get
            {
                if (_vertices.Length < _vertexVertexIndices.Length)
                    return true;
                IReadOnlyVertex3fAggregate<Wb3fPoint> source = _facesAggregate as IReadOnlyVertex3fAggregate<Wb3fPoint>;
                return source == null ? null : source.IsWelded;
            }
        }

        public int EdgeCount
        {
            get { return _edges.Length; }
        }

        public int FaceCount
        {
            get { return _faces.Length; }
        }

        /// <summary>
        /// The sum of the side counts of all faces.
        /// </summary>
        public int FaceEdgesIndexCount
        {
            get { return _facesEdgesIndices.Length; }
        }

        public bool IsValid
        {
            get { return _isValid; }
        }

        public HalfEdge GetEdge(int index)
        {
            return _edges[index];
        }

        public TopologyFace GetFace(int index)
        {
            return _faces[index];
        }

        public TopologyVertex GetVertex(int index)
        {
            return _vertices[index];
        }

        public int GetEdgeFaceIndex(int slot)
        {
            return _edgeFacesIndices[slot];
        }

        public int GetVertexEdgeIndex(int slot)
        {
            return _vertexEdgesIndices[slot];
        }

        public int GetVertexVertexIndex(int slot)
        {
            return _vertexVertexIndices[slot];
        }

        public int GetFaceEdgeIndex(int slot)
        {
            return (int)(_facesEdgesIndices[slot] >> 1) - 1;
        }

        public int GetFaceEdgeFlag(int slot)
        {
            return (int)(_facesEdgesIndices[slot] & 1u);
        }

        protected void SetFaceEdgeIndex(int slot, int edge, int reversed)
        {
            _facesEdgesIndices[slot] = ((uint)(edge + 1) << 1) | (uint)(reversed & 1);
        }

        /// <summary>
        /// Orders each vertex's edge block around the vertex: after an edge comes the other edge
        /// of the face that leaves the vertex along it. Open fans start at their first border edge.
        /// </summary>
        public void SortAllVertexEdges()
        {
            for (int v = 0; v < _vertices.Length; v++)
            {
                int start = _vertices[v].EdgeStart;
                int count = _vertices[v].EdgeCount;
                if (count < 2)
                    continue;
                int[] next = new int[count];
                bool[] hasPrevious = new bool[count];
                for (int k = 0; k < count; k++)
                    next[k] = -1;
                for (int k = 0; k < count; k++)
                {
                    int edgeIndex = _vertexEdgesIndices[start + k];
                    int incoming = FindIncomingEdgeAfter(v, edgeIndex);
                    if (incoming < 0)
                        continue;
                    for (int j = 0; j < count; j++)
                    {
                        if (_vertexEdgesIndices[start + j] == incoming && !hasPrevious[j] && j != k)
                        {
                            next[k] = j;
                            hasPrevious[j] = true;
                            break;
                        }
                    }
                }
                List<int> order = new List<int>(count);
                bool[] visited = new bool[count];
                for (int pass = 0; pass < 2; pass++)
                {
                    for (int k = 0; k < count; k++)
                    {
                        // The first pass starts only where a fan begins; the second takes the rings.
                        if (visited[k] || (pass == 0 && hasPrevious[k]))
                            continue;
                        for (int j = k; j >= 0 && !visited[j]; j = next[j])
                        {
                            visited[j] = true;
                            order.Add(_vertexEdgesIndices[start + j]);
                        }
                    }
                }
                order.CopyTo(_vertexEdgesIndices, start);
            }
        }

        /// <summary>
        /// In the face where the edge leaves the vertex, returns the edge that arrives at it, or -1.
        /// </summary>
        private int FindIncomingEdgeAfter(int vertex, int edgeIndex)
        {
            HalfEdge edge = _edges[edgeIndex];
            for (int i = 0; i < edge.FaceCount; i++)
            {
                TopologyFace face = _faces[_edgeFacesIndices[edge.FirstFace + i]];
                int length = face.EdgeRevLength;
                for (int s = 0; s < length; s++)
                {
                    int slot = face.EdgeRevInfoStart + s;
                    if (GetFaceEdgeIndex(slot) == edgeIndex && edge.GetVertex(GetFaceEdgeFlag(slot)) == vertex)
                        return GetFaceEdgeIndex(face.EdgeRevInfoStart + (s + length - 1) % length);
                }
            }
            return -1;
        }

        /// <summary>
        /// No edge is shared by more than two faces.
        /// </summary>
        public bool IsManifold()
        {
            for (int i = 0; i < _edges.Length; i++)
            {
                if (_edges[i].FaceCount > 2)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Every edge has two faces that run along it in opposite directions.
        /// </summary>
        public bool IsOrientedClosedManifold()
        {
            int[] directions = new int[_edges.Length];
            for (int f = 0; f < _faces.Length; f++)
            {
                for (int s = 0; s < _faces[f].EdgeRevLength; s++)
                {
                    int slot = _faces[f].EdgeRevInfoStart + s;
                    directions[GetFaceEdgeIndex(slot)] += GetFaceEdgeFlag(slot) == 0 ? 1 : 16;
                }
            }
            for (int i = 0; i < _edges.Length; i++)
            {
                if (_edges[i].FaceCount != 2 || directions[i] != 17)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Throws when some vertex belongs to no edge, and so to no face.
        /// </summary>
        public void EnsureVerticesHaveFaces()
        {
            for (int i = 0; i < _vertices.Length; i++)
            {
                if (_vertices[i].EdgeCount < 1)
                    throw WbGeometryException.MakeOne(string.Format("Vertex {0} belongs to no face. Try using Weaverbird's Clean Up Mesh first.", i));
            }
        }

        /// <summary>
        /// Same connectivity, element by element; the precision is not needed for indices.
        /// </summary>
        public bool Equals(object other, IPrecision precision)
        {
            IWeshTopology topology = other as IWeshTopology;
            if (topology == null || topology.VertexCount != VertexCount || topology.EdgeCount != EdgeCount || topology.FaceCount != FaceCount)
                return false;
            for (int i = 0; i < EdgeCount; i++)
            {
                if (!GetEdge(i).Equals(topology.GetEdge(i)))
                    return false;
            }
            for (int i = 0; i < FaceCount; i++)
            {
                if (!GetFace(i).Equals(topology.GetFace(i)))
                    return false;
            }
            return true;
        }
    }
}

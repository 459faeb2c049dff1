/*
 * Describes a face as a start offset and a count into a topology's per-face edge tables, and reads
 * those tables through an IWeshTopology passed to each call. Each per-edge accessor adds a
 * face-local index to the start offset, then asks the topology for either the edge index or its
 * flag at that slot. A flag value of 1 means the edge is reversed. GetEdgeIndex passes that flag
 * on to HalfEdge.GetVertex to choose a vertex. Equality and hashing look only at the two stored
 * integers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Weaverbird.Geometry.IWeshes.Topology {
    [Serializable]
    [SuppressMessage ("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "Don't care")]
    internal struct TopologyFace : IEquatable<TopologyFace>, IValidable {
        private int _edgeAndRevInfoStart;
        private int _edgeAndRevLength;


        public TopologyFace (int edgeRevInfoStart, int edgeRevLength) {
            _edgeAndRevInfoStart = edgeRevInfoStart;
            _edgeAndRevLength = edgeRevLength;
        }

        public int EdgeRevInfoStart {
            get {
                return _edgeAndRevInfoStart;
            }
        }

        public int EdgeRevLength {
            get {
                return _edgeAndRevLength;
            }
        }

        public bool IsValid {
            get {
                // A face needs at least one entry and a non-negative start, so a zero-length face
                // counts as invalid.
                return _edgeAndRevLength > 0 && _edgeAndRevInfoStart > -1;
            }
        }

        public HalfEdge GetOrientedEdge<T> (int index, T topology) where T : IWeshTopology {
            return topology.GetEdge (GetEdgeRevIndex (index, topology));
        }

        public int GetEdgeRevIndex<T> (int index, T topology) where T : IWeshTopology {
            // Callers keep index within 0 to EdgeRevLength-1; with start 8 and index 2, this reads
            // slot 10.
            return topology.GetFaceEdgeIndex (_edgeAndRevInfoStart + index);
        }

        public bool Equals (TopologyFace other) {
            return _edgeAndRevInfoStart == other._edgeAndRevInfoStart && _edgeAndRevLength == other._edgeAndRevLength;
        }

        public override bool Equals (object obj) {
            return obj is TopologyFace && Equals ((TopologyFace)obj);
        }

        public override int GetHashCode () {
            // With XOR, (3,5) and (5,3) both hash to 6, but Equals still tells them apart.
            return _edgeAndRevInfoStart ^ _edgeAndRevLength;
        }

        public bool IsReversed<T> (int index, T topology) where T : IWeshTopology {
            return GetRevisionValue (index, topology) == 1;
        }

        public int GetRevisionValue<T> (int index, T topology) where T : IWeshTopology {
            return topology.GetFaceEdgeFlag (_edgeAndRevInfoStart + index);
        }

        public override string ToString () {
            if (!IsValid) {
                return "Invalid";
            }
            StringBuilder stringBuilder = new StringBuilder (20);
            stringBuilder.Append ("edgeRev[i]=").Append (_edgeAndRevInfoStart);
            // The loop starts at 1 because the first slot is appended above; start 4 with length 3
            // gives "edgeRev[i]=4,5,6".
            for (int i = 1; i < _edgeAndRevLength; i++) {
                stringBuilder.Append (",").Append (_edgeAndRevInfoStart + i);
            }
            return stringBuilder.ToString ();
        }

        public int GetEdgeIndex<T> (int index, T topology) where T : IWeshTopology {
            HalfEdge topologyEdge = GetOrientedEdge (index, topology);
            int nextRevEdge = GetRevisionValue (index, topology);
            // The stored flag is passed as the vertex selector, so this edge's flag for this face
            // decides which vertex of the half-edge is returned.
            return topologyEdge.GetVertex (nextRevEdge);
        }
    }
}

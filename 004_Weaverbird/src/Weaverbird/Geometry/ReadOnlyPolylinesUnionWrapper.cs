/*
 * Presents an array of polylines as one read-only mesh. Each polyline becomes a single face, and
 * all their points are laid end to end in one shared vertex numbering. The constructor fixes that
 * numbering once: it records where each polyline's points start and which polyline owns each
 * global index. FaceAt, VertexAt and the two private-vertex-array methods all rely on those tables
 * and on the same polyline-then-point order, and vertex writes go straight into the wrapped
 * polylines. Closedness is cached and worked out through a topology build only when it is asked
 * for without a given value.
 */
using System;
using System.Collections.Generic;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Extensions;
using Weaverbird.Storage;

namespace Weaverbird.Geometry
{
    public class ReadOnlyPolylinesUnionWrapper : IReadOnlyWesh<Wb3fPoint>
    {
        /// <summary>
        /// Cached closedness: null until SetOrComputeIsClosed stores a given value or computes one.
        /// </summary>
        internal bool? _isCloused;
        /// <summary>
        /// For each global vertex index, the index of the polyline holding it; polylines of 3 and 4
        /// points give 0,0,0,1,1,1,1.
        /// </summary>
        private int[] _vertextowesh;
        /// <summary>
        /// Global index of each polyline's first point, a running sum of vertex counts; for 3 and 4
        /// points this is 0,3.
        /// </summary>
        private int[] _vertextowesh_verticesoffsets;

        public ReadOnlyPolylinesUnionWrapper(WbPolyline3fClosed[] polys)
        {
            this.Content = polys;
            this._vertextowesh_verticesoffsets = new int[polys.Length];
            int num = 0;
            for (int j = 0; j < this.Content.Length; j++)
            {
                // Polylines flagged as closed are switched to not closed, which changes the
                // caller's objects because the array is kept as given.
                if (this.Content[j].IsClosed.Value)
                {
                    this.Content[j].IsClosed = false;
                }
                int length = this.Content[j].VertexLength;
                this._vertextowesh_verticesoffsets[j] = num;
                num += length;
            }
            this.VertexLength = num;
            // Second pass fills the owner table now that the total length is known and the array
            // can be sized.
            num = 0;
            this._vertextowesh = new int[this.VertexLength];
            for (int i = 0; i < this.Content.Length; i++)
            {
                for (int k = 0; k < this.Content[i].VertexLength; k++)
                {
                    this._vertextowesh[num++] = i;
                }
            }
        }

        /// <summary>
        /// The tables are built once, so they match the polylines only while their vertex counts
        /// stay as they were at construction.
        /// </summary>
        public WbPolyline3fClosed[] Content { get; private set; }

        public int FaceLength
        {
            get { return this.Content.Length; }
        }

        public IEnumerable<WeshFace> Faces
        {
            get
            {
                for (int faceIndex = 0; faceIndex < this.Content.Length; faceIndex++)
                {
                    yield return this.FaceAt(faceIndex);
                }
            }
        }

        public WeshFacesNgons FaceSupport
        {
            get { return WeshFacesNgons.NgonAnyType; }
        }

        public IVertex3fAggregate<Wb3fPoint> FaceNormals
        {
            get { return null; }
        }

        public bool HasColors
        {
            get { return false; }
        }

        public bool HasCoordinates
        {
            get { return false; }
        }

        public bool HasFaceNormals
        {
            get { return false; }
        }

        public bool HasNormals
        {
            get { return false; }
        }

        /// <summary>
        /// A given value is stored without checking it. With null, an earlier stored value is
        /// reused; otherwise a topology is built from this wrapper to compute one.
        /// </summary>
        public bool SetOrComputeIsClosed(bool? nullable)
        {
            if (nullable.HasValue)
            {
                this._isCloused = nullable;
            }
            else if (this._isCloused == null)
            {
                WeshTopology topology = TopologyBuilder.Build<Wb3fPoint>(this, true);
                this._isCloused = topology.SetOrComputeIsClosed(null);
            }
            return this._isCloused.Value;
        }

        public bool? IsClosed
        {
            get { return this._isCloused; }
        }

        /// <summary>
        /// True for an empty array, since Array.TrueForAll finds no failing element.
        /// </summary>
        public bool IsValid
        {
            get { return Array.TrueForAll(this.Content, WbPolyline3fClosed.Validate); }
        }

        public bool? IsWelded
        {
            get { return false; }
        }

        public IVertex3fAggregate<Wb3fPoint> Normals
        {
            get { return null; }
        }

        public int VertexLength { get; private set; }

        public IEnumerable<Wb3fPoint> Vertices
        {
            get
            {
                foreach (var currentPolyline in this.Content)
                {
                    foreach (Wb3fPoint currentVertex in currentPolyline)
                    {
                        yield return currentVertex;
                    }
                }
            }
        }

        #region IReadOnlyWesh<Wb3fPoint> Members

        bool IReadOnlyWesh<Wb3fPoint>.InstanceHasImplementation
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// Writes values back in the same polyline-then-point order used by
        /// UncoverPrivateVertexArray and the global numbering, so values needs at least
        /// VertexLength entries.
        /// </summary>
        public void CommitPrivateVertexArray(Wb3fPoint[] values)
        {
            int index = 0;
            for (int j = 0; j < this.Content.Length; j++)
            {
                for (int i = 0; i < this.Content[j].VertexLength; i++)
                {
                    this.Content[j][i] = values[index++];
                }
            }
        }

        public void ComputeIsWelded()
        {
        }

        public bool Equals(object obj, Numbers.IPrecision reference)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Numbers the face's corners with the consecutive global indices of its polyline. Starting
        /// one below the offset and pre-incrementing gives, for the second of polylines with 3 and
        /// 4 points, corners 3,4,5,6.
        /// </summary>
        public WeshFace FaceAt(int index)
        {
            int length = this.Content[index].VertexLength;
            var face = new WeshFace(length, true);
            int vertexindex = this._vertextowesh_verticesoffsets[index] - 1;
            for (int i = 0; i < length; i++)
            {
                face[i] = ++vertexindex;
            }
            return face;
        }

        public int FacesWithNSides(int n)
        {
            return WbStatic.CountFacesWithNSides(this, n);
        }

        public WeshFace this[int index]
        {
            get { return this.FaceAt(index); }
        }

        public bool IsManifold()
        {
            return WbStatic.ComputeIsManifold(this);
        }

        public void SendToDocument(IDocument document)
        {
            document.Add((IGeometry) this);
        }

        public Wb3fPoint[] UncoverPrivateVertexArray()
        {
            var values = new Wb3fPoint[this.VertexLength];
            int index = 0;
            for (int j = 0; j < this.Content.Length; j++)
            {
                for (int i = 0; i < this.Content[j].VertexLength; i++)
                {
                    values[index++] = this.Content[j][i];
                }
            }
            return values;
        }

        /// <summary>
        /// Finds the owning polyline, then subtracts its offset to get the local index; with
        /// offsets 0,3, k = 5 maps to polyline 1, point 2.
        /// </summary>
        public Wb3fPoint VertexAt(int k)
        {
            int wesh = this._vertextowesh[k];
            return this.Content[wesh][k - this._vertextowesh_verticesoffsets[wesh]];
        }

        /// <summary>
        /// When UnifyFacesWinding reports a count of zero, the new mesh is dropped and this wrapper
        /// is returned instead.
        /// </summary>
        public IReadOnlyWesh<Wb3fPoint> WithUnifiedFacesDirections()
        {
            int count;
            var result = this.UnifyFacesWinding<Wesh>(WeshFactory.Instance, out count);
            if (count == 0)
            {
                return this;
            }
            return result;
        }
    }
}

/*
 * Serves the face and vertex normals of a Rhino mesh, one index at a time, through INormalsArray.
 * The constructor computes missing normals inside the mesh whenever a count differs from the face
 * or vertex count, and keeps references to the mesh's normal lists. The counts and accessors then
 * read those lists and convert each vector with Import.
 */
using System;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Weaverbird.CommonSupport;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

namespace Weaverbird.WeaverCommonSupport
{
    /// <summary>
    /// Wraps normals for a mesh.  The mesh must outlive this instance.
    /// </summary>
    public sealed class MeshNormalsArray : INormalsArray
    {
        #region Fields

        private MeshFaceNormalList _mfnl;
        private MeshVertexNormalList _mvnl;

        #endregion

        public MeshNormalsArray(Mesh m)
        {
            _mvnl = m.Normals;
            _mfnl = m.FaceNormals;
            // Unlike ReadOnlyMeshWrapper, this class does not unitize the normals it computes.
            if (_mvnl.Count != m.Vertices.Count)
            {
                _mvnl.ComputeNormals();
            }
            if (_mfnl.Count != m.Faces.Count)
            {
                _mfnl.ComputeFaceNormals();
            }
        }

        #region Base Overrides

        public override int FaceCount
        {
            get
            {
                return _mfnl.Count;
            }
        }
        public override int VertexCount
        {
            get
            {
                return _mvnl.Count;
            }
        }
        public override Wb3fPoint FaceNormalAt(int fi)
        {
            return _mfnl[fi].Import();
        }
        public override Wb3fPoint VertexNormalAt(int vi)
        {
            return _mvnl[vi].Import();
        }
        /// <summary>
        /// Both whole-array properties throw NotSupportedException, so callers must use
        /// FaceNormalAt and VertexNormalAt.
        /// </summary>
        public override IPointArrayBase<Wb3fPoint> AllFaceNormals
        {
            get { throw new NotSupportedException(); }
        }
        public override IPointArrayBase<Wb3fPoint> AllVertexNormals
        {
            get { throw new NotSupportedException(); }
        }

        #endregion
    }
}

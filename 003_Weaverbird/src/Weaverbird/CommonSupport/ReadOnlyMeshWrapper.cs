/*
 * Exposes a Rhino mesh through the read-only wesh interfaces: vertex positions, texture
 * coordinates and vertex colors as three point types, faces as triangles or quads, and face and
 * vertex normals. The constructor caches the mesh's vertex, face, texture coordinate and color
 * lists, and most members read those lists directly, converting each element with the Support
 * Import helpers. Normals work differently: on first request they are computed inside the wrapped
 * mesh if its normal count disagrees, then cached in aggregates. WithUnifiedFacesDirections is the
 * one path to a writable wrapper, and it works on a duplicate mesh.
 */
using System.Collections;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Weaverbird.AbstractSupport;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;
using IPt3fPoint = Weaverbird.Geometry.IPoints.IVertex3fAggregate<Weaverbird.Geometry.IPoints.Wb3fPoint>;

namespace Weaverbird.CommonSupport
{
    /// <summary>
    /// Read-only view of a Rhino mesh as a wesh.
    /// </summary>
    public sealed class ReadOnlyMeshWrapper :
        IEquatableWeshBase,
        IReadOnlyWesh<Wb2fPoint>,
        IReadOnlyWesh<Wb3fPoint>,
        IReadOnlyWesh<WbDeepRgbColor>
    {
        #region Fields

        /// <summary>
        /// Wrapped mesh; the normal properties, HasFaceNormals and HasNormals read it directly
        /// instead of going through the cached lists.
        /// </summary>
        Mesh mesh;
        MeshVertexColorList mvc;
        MeshTextureCoordinateList mtc;
        /// <summary>
        /// Lazily built caches for FaceNormals and Normals; null until the matching property is
        /// first read.
        /// </summary>
        MeshFaceNormalAggregate wb3fPointListNrmF;
        MeshFaceList mfl;
        MeshVertexNormalAggregate wb3fPointListNrm;
        private MeshVertexList mvl;

        #endregion

        #region Ctors

        /// <summary>
        /// Keeps references to the mesh's own lists, so later edits to the mesh show through this
        /// view.
        /// </summary>
        public ReadOnlyMeshWrapper(Mesh mesh)
        {
            this.mesh = mesh;
            mvl = mesh.Vertices;
            mfl = mesh.Faces;
            mtc = mesh.TextureCoordinates;
            mvc = mesh.VertexColors;
        }

        #region Constructing a ReadOnlyMeshWrapper with a given size

        /// <summary>
        /// Constructs a ReadOnlyMeshWrapper around a new, empty mesh.
        /// </summary>
        /// <param name="vertexLength"></param>
        /// <param name="faceLength"></param>
        ReadOnlyMeshWrapper(int vertexLength, int faceLength)
        {
            mesh = new Mesh();
            mvl = mesh.Vertices;
            mfl = mesh.Faces;
        }
        #endregion constructing

        #endregion

        public int FaceLength
        {
            get { return mfl.Count; }
        }

        public IVertex3fAggregate<Wb3fPoint> FaceNormals
        {
            get
            {
                // On the first read only, if the mesh lacks one normal per face, normals are
                // computed and unitized in the wrapped mesh itself, so this getter changes the
                // source mesh; every later read reuses the aggregate.
                if (wb3fPointListNrmF == null)
                {
                    if (mesh.FaceNormals.Count != mesh.Faces.Count)
                    {
                        mesh.FaceNormals.ComputeFaceNormals();
                        mesh.FaceNormals.UnitizeFaceNormals();
                    }
                    wb3fPointListNrmF = new MeshFaceNormalAggregate(mesh.FaceNormals);
                }
                return wb3fPointListNrmF;
            }
        }

        public IEnumerable<WeshFace> Faces
        {
            get
            {
                for (int i = 0; i < mfl.Count; i++)
                {
                    var mf = mfl.GetFace(i);
                    // A negative first index stops enumeration with a WbProcessingException at
                    // that face, after the faces before it have already been yielded.
                    if (mf.A < 0)
                        throw new WbProcessingException("Face not extracted");
                    // Rhino stores a triangle as a quad whose D repeats C, so face (0, 1, 2, 2)
                    // yields the three-index WeshFace (0, 1, 2), while (0, 1, 2, 3) stays a quad.
                    if (mf.C == mf.D)
                        yield return new WeshFace(mf.A, mf.B, mf.C); // triangle
                    else yield return new WeshFace(mf.A, mf.B, mf.C, mf.D);
                }
            }
        }

        public WeshFacesNgons FaceSupport
        {
            get { return WeshFacesNgons.TrisAndQuads; }
        }

        public bool HasColors
        {
            // Having at least one color per vertex is enough; entries beyond the vertex count
            // still pass, and texture coordinates follow the same rule.
            get { return mvc.Count >= mvl.Count; }
        }

        public bool HasCoordinates
        {
            get { return mtc.Count >= mvl.Count; }
        }

        public bool HasFaceNormals
        {
            // Unlike colors and coordinates, normals need an exact count: one per face here, and
            // one per vertex in HasNormals.
            get { return mesh.FaceNormals.Count == mfl.Count; }
        }

        public bool HasNormals
        {
            get { return mesh.Normals.Count == mvl.Count; }
        }

        public bool IsValid
        {
            get { return mesh.IsValid; }
        }

        public IVertex3fAggregate<Wb3fPoint> Normals
        {
            get
            {
                // Same lazy pattern as FaceNormals, applied to the vertex normals of the wrapped
                // mesh.
                if (wb3fPointListNrm == null)
                {
                    if (mesh.Normals.Count != mesh.Vertices.Count)
                    {
                        mesh.Normals.ComputeNormals();
                        mesh.Normals.UnitizeNormals();
                    }
                    wb3fPointListNrm = new MeshVertexNormalAggregate(mesh.Normals);
                }
                return wb3fPointListNrm;
            }
        }

        public int VertexLength
        {
            get { return mvl.Count; }
        }

        public IEnumerable<Wb3fPoint> Vertices
        {
            get
            {
                for (int i = 0; i < mvl.Count; i++)
                {
                    yield return mvl[i].Import();
                }
            }
        }

        /// <summary>
        /// Each explicit InstanceHasImplementation reports whether that point type has data behind
        /// it: positions always do, while texture coordinates and colors do only when
        /// HasCoordinates or HasColors holds.
        /// </summary>
        bool IReadOnlyWesh<Wb2fPoint>.InstanceHasImplementation
        {
            get { return HasCoordinates; }
        }

        bool IReadOnlyWesh<Wb3fPoint>.InstanceHasImplementation
        {
            get { return true; }
        }

        bool IReadOnlyWesh<WbDeepRgbColor>.InstanceHasImplementation
        {
            get { return HasColors; }
        }

        public WeshFace this[int index]
        {
            get { return FaceAt(index); }
        }

        /// <summary>
        /// Unlike Faces, this converts through MeshFace.IsTriangle and has no negative-index check.
        /// </summary>
        public WeshFace FaceAt(int index)
        {
            return mfl.GetFace(index).Import();
        }

        public int FacesWithNSides(int n)
        {
            return mesh.CountFacesWithNSides(n);
        }

        Wb2fPoint IReadOnlyVertex3fAggregate<Wb2fPoint>.VertexAt(int index)
        {
            // Indexes the texture coordinate list directly, with no HasCoordinates test.
            return mtc[index].Import();
        }

        WbDeepRgbColor IReadOnlyVertex3fAggregate<WbDeepRgbColor>.VertexAt(int index)
        {
            return new WbDeepRgbColor(mvc[index]);
        }

        Wb2fPoint[] IReadOnlyWesh<Wb2fPoint>.UncoverPrivateVertexArray()
        {
            // The array is sized by the texture coordinate count, which can exceed VertexLength
            // when extras are present; it is a new array, so writing to it leaves the mesh
            // unchanged.
            var wb2fPoints = new Wb2fPoint[mtc.Count];
            for (int i = 0; i < wb2fPoints.Length; i++)
            {
                var teCoord = mtc[i];
                wb2fPoints[i] = teCoord.Import();
            }
            return wb2fPoints;
        }

        WbDeepRgbColor[] IReadOnlyWesh<WbDeepRgbColor>.UncoverPrivateVertexArray()
        {
            var wbDeepRgbs = new WbDeepRgbColor[mvc.Count];
            for (int i = 0; i < wbDeepRgbs.Length; i++)
            {
                var mc = mvc[i];
                wbDeepRgbs[i] = new WbDeepRgbColor(mc);
            }
            return wbDeepRgbs;
        }

        public Wb3fPoint[] UncoverPrivateVertexArray()
        {
            // Copies each vertex into a new array, so writes to the result do not reach the mesh.
            Wb3fPoint[] array = new Wb3fPoint[mvl.Count];
            for (int i = 0; i < array.Length; i++)
            {
                var vt = mvl[i];
                array[i] = new Wb3fPoint(vt.X, vt.Y, vt.Z);
            }
            return array;
        }

        public Wb3fPoint VertexAt(int index)
        {
            return mvl[index].Import();
        }

        public IReadOnlyWesh<Wb3fPoint> WithUnifiedFacesDirections()
        {
            // Swaps in a duplicate before unifying, so the caller's mesh keeps its face
            // directions; the returned MeshWrapper and this instance both refer to the duplicate
            // afterwards.
            mesh = mesh.DuplicateMesh();
            // UnifyNormals runs once, and only a negative result throws; cached
            // normal aggregates are not reset.
            if (mesh.UnifyNormals() < 0)
                throw new WbProcessingException("Unify failed");
            return new MeshWrapper(mesh);
        }

        internal Mesh GetSourceMesh()
        {
            // Returns the wrapped mesh itself, not a copy.
            return mesh;
        }
    }
}

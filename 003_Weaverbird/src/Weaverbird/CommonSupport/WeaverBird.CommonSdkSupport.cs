/*
 * Adapts a Rhino Mesh to Weaverbird's wesh interfaces, so one MeshWrapper object serves as a
 * vertex wesh, a texture-coordinate wesh and a vertex-color wesh at once, reading and writing
 * directly through the mesh's own vertex, face, coordinate and color lists. Faces are limited to
 * triangles and quads, so face setters and Append accept nothing larger. A singleton NurbsFactory
 * builds NurbsSrfWrapper objects, which create a Rhino NURBS surface and expose its knots and
 * control points by index through live lists taken at construction.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Weaverbird.AbstractSupport;
using Weaverbird.Experience;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.Surfaces;
using Weaverbird.Numbers;

namespace Weaverbird.CommonSupport
{
    public sealed partial class MeshWrapper : IEquatableWeshBase, IReadOnlyWesh<Wb2fPoint>, IReadOnlyWesh<Wb3fPoint>, IReadOnlyWesh<WbDeepRgbColor>, IReadOnlyVertex3fAggregate<Wb2fPoint>, IReadOnlyVertex3fAggregate<WbDeepRgbColor>, IVertex3fAggregate<Wb2fPoint>, IVertex3fAggregate<WbDeepRgbColor>, IWesh<Wb2fPoint>, IWesh<WbDeepRgbColor>, IWrapperWesh<Mesh, Wb3fPoint>, IWesh<Wb3fPoint>, IVertex3fAggregate<Wb3fPoint>, IReadOnlyVertex3fAggregate<Wb3fPoint>, IWrapperWesh<Mesh, Wb2fPoint>, IWrapperWesh<Mesh, WbDeepRgbColor>, IDisposable, INormalsCarrier
    {
        /// <summary>
        /// The wrapped mesh; the four list fields below are taken from it, so every edit made
        /// through this wrapper changes that mesh.
        /// </summary>
        private Mesh _content;
        /// <summary>
        /// Null when a wrapped mesh has fewer colors than vertices; HasColors and the color view
        /// then report no data.
        /// </summary>
        private MeshVertexColorList _meshVertexColorList;
        /// <summary>
        /// Null when a wrapped mesh has fewer texture coordinates than vertices; HasCoordinates and
        /// the coordinate view then report no data.
        /// </summary>
        private MeshTextureCoordinateList _meshTextureCoordinateList;
        private MeshFaceList _meshFaceList;
        private MeshVertexList _meshVertexList;

        #region Constructors
        /// <summary>
        /// Keeps a reference to the given mesh rather than building a new one, so the caller and
        /// this wrapper share one mesh.
        /// </summary>
        public MeshWrapper(Mesh mesh)
        {
            _content = mesh;
            _meshVertexList = mesh.Vertices;
            _meshFaceList = mesh.Faces;
            // Example: a mesh with 10 vertices and 8 colors fails the count test, so its colors
            // are not taken and the color view stays unavailable.
            if (_content.VertexColors != null && _content.VertexColors.Count >= _content.Vertices.Count)
                _meshVertexColorList = _content.VertexColors;
            if (_content.TextureCoordinates != null && _content.TextureCoordinates.Count >= _content.Vertices.Count)
                _meshTextureCoordinateList = _content.TextureCoordinates;
        }

        /// <summary>
        /// Builds an empty mesh and reserves room for the expected faces and vertices; the closed
        /// and welded hints are stored as given, and null is the value Append sets after changing
        /// geometry.
        /// </summary>
        public MeshWrapper(int faceLength, int vertexLength, bool hasCoords, bool hasColor, bool? isClosed, bool? isWelded)
        {
            _content = new Mesh();
            _meshVertexList = _content.Vertices;
            Support.Reserve(_meshVertexList, vertexLength);
            _meshFaceList = _content.Faces;
            Support.Reserve(_meshFaceList, faceLength);
            _isClosed = isClosed;
            _isWelded = isWelded;
            // Unlike the wrapping constructor, the coordinate and color lists are always kept
            // here; the flags only decide whether room is reserved, and HasCoordinates or
            // HasColors stay false until their counts match the vertex count.
            _meshTextureCoordinateList = _content.TextureCoordinates;
            if (hasCoords)
                Support.Reserve(_meshTextureCoordinateList, vertexLength);
            _meshVertexColorList = _content.VertexColors;
            if (hasColor)
                Support.Reserve(_meshVertexColorList, vertexLength);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The color view is this same object; its explicit interface members read and write the
        /// color list.
        /// </summary>
        public IWesh<WbDeepRgbColor> ColorsWesh
        {
            get
            {
                return this;
            }
        }

        public Mesh Content
        {
            get
            {
                return _content;
            }
        }

        public IWesh<Wb2fPoint> CoordinatesWesh
        {
            get
            {
                return this;
            }
        }

        public int FaceLength
        {
            get
            {
                return _meshFaceList.Count;
            }
        }

        public IVertex3fAggregate<Wb3fPoint> FaceNormals
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Enumerated lazily from the face list, so faces added or changed before iteration reaches
        /// them are seen. A negative first index stops enumeration with an exception, and faces
        /// Rhino marks as triangles yield three indices, others four.
        /// </summary>
        public IEnumerable<WeshFace> Faces
        {
            get
            {
                for (int i = 0; i < _meshFaceList.Count; i++)
                {
                    MeshFace mFac = _meshFaceList.GetFace(i);
                    if (mFac.A < 0)
                        throw new WbProcessingException("Face not extracted");
                    if (mFac.IsTriangle)
                        yield return new WeshFace(mFac.A, mFac.B, mFac.C);
                    else
                        yield return new WeshFace(mFac.A, mFac.B, mFac.C, mFac.D);
                }
            }
        }

        /// <summary>
        /// Only triangles and quads are supported, matching what SetFace and Append accept.
        /// </summary>
        public WeshFacesNgons FaceSupport
        {
            get
            {
                return WeshFacesNgons.TrisAndQuads;
            }
        }

        /// <summary>
        /// Requires an exact count match; after vertices are appended without colors, the counts
        /// differ and this turns false.
        /// </summary>
        public bool HasColors
        {
            get
            {
                return _meshVertexColorList != null && _meshVertexColorList.Count == _meshVertexList.Count;
            }
        }

        public bool HasCoordinates
        {
            get
            {
                return _meshTextureCoordinateList != null && _meshTextureCoordinateList.Count == _meshVertexList.Count;
            }
        }

        public bool HasFaceNormals
        {
            get
            {
                // Face normals count as present only when there is exactly one per face.
                return _content.FaceNormals.Count == _meshFaceList.Count;
            }
            // Changes the mesh only when the requested state differs: true computes one normal per
            // face, false clears them.
            set
            {
                if (value != HasFaceNormals)
                {
                    if (value)
                        _content.FaceNormals.ComputeFaceNormals();
                    else
                        _content.FaceNormals.Clear();
                }
            }
        }

        public bool HasNormals
        {
            get
            {
                return _content.Normals.Count == _meshVertexList.Count;
            }
            // Same pattern as face normals: true computes vertex normals, false clears them, and
            // no change happens when the state already matches.
            set
            {
                if (value != HasNormals)
                {
                    if (value)
                        _content.Normals.ComputeNormals();
                    else
                        _content.Normals.Clear();
                }
            }
        }

        public bool IsValid
        {
            get
            {
                return _content.IsValid;
            }
        }

        public IVertex3fAggregate<Wb3fPoint> Normals
        {
            get
            {
                return null;
            }
        }

        public int VertexLength
        {
            get
            {
                return _meshVertexList.Count;
            }
        }

        public IEnumerable<Wb3fPoint> Vertices
        {
            get
            {
                for (int i = 0; i < _meshVertexList.Count; i++)
                    yield return Support.Import(_meshVertexList[i]);
            }
        }
     
        /// <summary>
        /// The texture-coordinate view reports itself implemented only while there is one
        /// coordinate per vertex.
        /// </summary>
        bool IReadOnlyWesh<Wb2fPoint>.InstanceHasImplementation
        {
            get
            {
                return HasCoordinates;
            }
        }

        /// <summary>
        /// The vertex view is always implemented, since every mesh has a vertex list.
        /// </summary>
        bool IReadOnlyWesh<Wb3fPoint>.InstanceHasImplementation
        {
            get
            {
                return true;
            }
        }

        bool IReadOnlyWesh<WbDeepRgbColor>.InstanceHasImplementation
        {
            get
            {
                return HasColors;
            }
        }

        #endregion
       
        #region Indexers
        /// <summary>
        /// Gets an explicit face on the requested index.
        /// </summary>
        /// <param name="index">Zero based index for the face to retrieve.</param>
        /// <returns>The requested face.</returns>
        public WeshFace this[Int32 index]
        {
            get
            {
                return FaceAt(index);
            }
        }        
        #endregion

        /// <summary>
        /// Adds each non-null source mesh; null entries are skipped. After any call the closed and
        /// welded hints are reset because the added geometry can change them.
        /// </summary>
        public void Append(IEnumerable<IReadOnlyWesh<Wb3fPoint>> wesh)
        {
            foreach (var m in wesh)
            {
                if (m != null)
                {
                    // Sources with faces of any size are refused; only triangles and quads can be
                    // added to a Mesh face list.
                    if (m.FaceSupport == WeshFacesNgons.NgonAnyType)
                        throw new WbConsideredImplementationException("Only Mesh");
                    else if (m is MeshWrapper)
                    {
                        // Wrapped meshes, editable or read-only, are appended as whole Rhino
                        // meshes, skipping the face-by-face copy below.
                        _content.Append((m as MeshWrapper)._content);
                        continue;
                    }
                    else if (m is ReadOnlyMeshWrapper)
                    {
                        _content.Append((m as ReadOnlyMeshWrapper).GetSourceMesh());
                        continue;
                    }
                    // Faces from other sources have their indices offset by the vertices already
                    // held; vertices follow after the faces.
                    int offset = _meshVertexList.Count;
                    for (int k = 0; k < m.FaceLength; k++)
                    {
                        WeshFace cf = m.FaceAt(k);
                        // Any face not of three vertices is taken as a quad from its first four
                        // indices; larger faces were refused above.
                        if (cf.EdgesVerticesCount == 3)
                            _meshFaceList.AddFace(cf[0] + offset, cf[1] + offset, cf[2] + offset);
                        else _meshFaceList.AddFace(cf[0] + offset, cf[1] + offset, cf[2] + offset, cf[3] + offset);
                    }
                    for (int i = 0; i < m.VertexLength; i++)
                    {
                        Wb3fPoint cf = m.VertexAt(i);
                        _meshVertexList.Add(cf.X, cf.Y, cf.Z);
                    }
                }
            }
            _isClosed = null;
            _isWelded = null;
        }

        /// <summary>
        /// Writes vertices back by index from position 0; vertices past the array's length keep
        /// their positions.
        /// </summary>
        public void CommitPrivateVertexArray(Wb3fPoint[] vertices)
        {
            for (int i = 0; i < vertices.Length; i++)
                _meshVertexList[i] = Support.Export(vertices[i]);
        }

        /// <summary>
        /// Forwards to Rhino's Mesh.Compact on the wrapped mesh.
        /// </summary>
        public void Compact()
        {
            _content.Compact();
        }

        /// <summary>
        /// Disposes the wrapped mesh, which the caller may still hold when it was passed to the
        /// wrapping constructor.
        /// </summary>
        public void Dispose()
        {
            _content.Dispose();
        }

        /// <summary>
        /// Gets an explicit face on the requested index.
        /// </summary>
        /// <param name="index">Zero based index for the face to retrieve.</param>
        /// <returns>The requested face.</returns>
        public WeshFace FaceAt(Int32 index)
        {
            MeshFace mFac = _meshFaceList.GetFace(index);
            return Support.Import(mFac);
        }

        /// <summary>
        /// Counts come from Rhino's triangle and quad counters; any other side count returns 0,
        /// since no other face sizes can exist here.
        /// </summary>
        public int FacesWithNSides(int n)
        {
            if (n == 3)
                return _meshFaceList.TriangleCount;
            else if (n == 4)
                return _meshFaceList.QuadCount;
            return 0;
        }

        /// <summary>
        /// Reverses winding by keeping the first vertex and reversing the rest: triangle (a, b, c)
        /// becomes (a, c, b), quad (a, b, c, d) becomes (a, d, c, b).
        /// </summary>
        public void ReverseFace(int i)
        {
            MeshFace face = _meshFaceList.GetFace(i);
            if (face.IsTriangle)
                _meshFaceList.SetFace(i, face[0], face[2], face[1]);
            else _meshFaceList.SetFace(i, face[0], face[3], face[2], face[1]);
        }

        public IWeshFactory<Mesh, Wb3fPoint> GetConstructor()
        {
            return CommonFactory.Instance;
        }

        /// <summary>
        /// Reads the coordinate list without checking it exists; callers should first see that the
        /// coordinate view reports an implementation.
        /// </summary>
        Wb2fPoint IReadOnlyVertex3fAggregate<Wb2fPoint>.VertexAt(int index)
        {
            return Support.Import(_meshTextureCoordinateList[index]);
        }

        /// <summary>
        /// Reads the color list directly; it is null when the wrapped mesh lacked a full set of
        /// colors.
        /// </summary>
        WbDeepRgbColor IReadOnlyVertex3fAggregate<WbDeepRgbColor>.VertexAt(int index)
        {
            return new WbDeepRgbColor(_meshVertexColorList[index]);
        }

        /// <summary>
        /// Returns a new array filled from the coordinate list, so later changes to the array do
        /// not reach the mesh until committed.
        /// </summary>
        Wb2fPoint[] IReadOnlyWesh<Wb2fPoint>.UncoverPrivateVertexArray()
        {
            Wb2fPoint[] arr = new Wb2fPoint[_meshTextureCoordinateList.Count];
            for (int i = 0; i < arr.Length; i++)
                arr[i] = Support.Import(_meshTextureCoordinateList[i]);
            return arr;
        }

        /// <summary>
        /// Returns a new array of colors; changes reach the mesh only through
        /// CommitPrivateVertexArray.
        /// </summary>
        WbDeepRgbColor[] IReadOnlyWesh<WbDeepRgbColor>.UncoverPrivateVertexArray()
        {
            WbDeepRgbColor[] arr = new WbDeepRgbColor[_meshVertexColorList.Count];
            for (int i = 0; i < arr.Length; i++)
                arr[i] = new WbDeepRgbColor(_meshVertexColorList[i]);
            return arr;
        }

        /// <summary>
        /// A false result from Rhino's setter is turned into an exception instead of being ignored.
        /// </summary>
        void IVertex3fAggregate<Wb2fPoint>.SetVertex(int index, Wb2fPoint location)
        {
            if (!_meshTextureCoordinateList.SetTextureCoordinate(index, Support.Export(location)))
                throw WbProcessingException.MakeOne("Mesh vertex coordinate setting failed");
        }

        void IVertex3fAggregate<WbDeepRgbColor>.SetVertex(int index, WbDeepRgbColor location)
        {
            _meshVertexColorList[index] = location.Value;
        }

        /// <summary>
        /// Writes coordinates back by index from position 0, as the vertex version does.
        /// </summary>
        void IWesh<Wb2fPoint>.CommitPrivateVertexArray(Wb2fPoint[] coords)
        {
            for (int i = 0; i < coords.Length; i++)
                _meshTextureCoordinateList[i] = Support.Export(coords[i]);
        }

        /// <summary>
        /// Writes colors back by index from position 0, storing each color's underlying value.
        /// </summary>
        void IWesh<WbDeepRgbColor>.CommitPrivateVertexArray(WbDeepRgbColor[] colors)
        {
            for (int i = 0; i < colors.Length; i++)
                _meshVertexColorList[i] = colors[i].Value;
        }

        /// <summary>
        /// Computes vertex normals before the mesh is handed on; a failure is logged rather than
        /// thrown, and the wrapper is returned either way.
        /// </summary>
        public IWrapperWesh<Mesh, Wb3fPoint> PrepareForDocument()
        {
            if (!_content.Normals.ComputeNormals())
                WbLog.Instance.Add(new WbProcessingException("Compute normals failed"));
            return this;
        }

        public void SetFace(int face_index, int A, int B, int C, int D)
        {
            // Rhino's SetFace returns false when it rejects the face; that is raised as an
            // exception.
            if (!_meshFaceList.SetFace(face_index, A, B, C, D))
                throw new WbProcessingException("SetFace quad failed");
        }

        public void SetFace(int face_index, int A, int B, int C)
        {
            if (!_meshFaceList.SetFace(face_index, A, B, C))
                throw new WbProcessingException("SetFace triangle failed");
        }

        /// <summary>
        /// Dispatches on vertex count to the triangle or quad overload; any other count throws.
        /// </summary>
        public void SetFace(int face_index, WeshFace weshFace)
        {
            switch (weshFace.EdgesVerticesCount)
            {
                case 3:
                    SetFace(face_index, weshFace[0], weshFace[1], weshFace[2]);
                    break;
                case 4:
                    SetFace(face_index, weshFace[0], weshFace[1], weshFace[2], weshFace[3]);
                    break;
                default:
                    throw new WbProcessingException("Only tris and quads can ba applied to MeshWrappers. Use Wesh for full faces coverage.");
            }
        }

        /// <summary>
        /// Writes the point's three coordinates into the vertex list and throws when Rhino reports
        /// failure.
        /// </summary>
        public void SetVertex(int index, Wb3fPoint location)
        {
            if (!_meshVertexList.SetVertex(index, location.X, location.Y, location.Z))
                throw WbProcessingException.MakeOne("Mesh vertex setting failed");
        }

        /// <summary>
        /// Gets a copy of the vertices used in this mesh, as an array of points.
        /// </summary>
        /// <returns>An array of points.</returns>
        public Wb3fPoint[] UncoverPrivateVertexArray()
        {
            Wb3fPoint[] wbArr = new Wb3fPoint[_meshVertexList.Count];
            for (int i = 0; i < wbArr.Length; i++)
                wbArr[i] = Support.Import(_meshVertexList[i]);
            return wbArr;
        }

        public Wb3fPoint VertexAt(int index)
        {
            return Support.Import(_meshVertexList[index]);
        }

        /// <summary>
        /// Unifies face directions in place. If the first pass changes any faces, a second pass
        /// must change none, otherwise it throws. The result is a new wrapper over the same mesh,
        /// not a copy.
        /// </summary>
        public IReadOnlyWesh<Wb3fPoint> WithUnifiedFacesDirections()
        {
            if (_content.UnifyNormals() > 0)
                if (_content.UnifyNormals() > 0)
                    throw new WbProcessingException("Unify failed");
            return new MeshWrapper(_content);
        }

        /// <summary>
        /// The returned normals array is built over the same wrapped mesh.
        /// </summary>
        public INormalsArray GetNormals()
        {
            return new WeaverCommonSupport.MeshNormalsArray(_content);
        }
    }

    /// <summary>
    /// Singleton factory: the constructor is private and the one instance is created when the
    /// static field is set up.
    /// </summary>
    public class NurbsFactory : ISurfaceFactory<NurbsSurface>
    {
        #region Cons
        private NurbsFactory() { }
        #endregion

        private static NurbsFactory _NurbsFactory = new NurbsFactory();

        public static NurbsFactory Instance
        {
            get
            {
                return _NurbsFactory;
            }
        }

        /// <summary>
        /// Each call builds a new surface with the given orders and control point counts.
        /// </summary>
        public INurbsSurface3f<NurbsSurface> Construct(int orderU, int orderV, int vertexCountU, int vertexCountV)
        {
            return new NurbsSrfWrapper(orderU, orderV, vertexCountU, vertexCountV);
        }
    }
    public class NurbsSrfWrapper : INurbsSurface3f<NurbsSurface>
    {
        private readonly NurbsSurface _rsrf;
        private readonly Int32 _vCountU, _vCountV, _oU, _oV, _kCountU, _kCountV;
        private readonly NurbsSurfaceKnotList _knotList1, _knotList2;
        private readonly NurbsSurfacePointList _cpList;
        public NurbsSrfWrapper(int orderU, int orderV, int controlCountU, int controlCountV)
        {
            // Creates a 3-dimensional, non-rational surface; Rhino returns null for combinations
            // it rejects, and that becomes an ArgumentException.
            _rsrf = NurbsSurface.Create(3, false, orderU, orderV, controlCountU, controlCountV);
            if (_rsrf == null)
                throw new ArgumentException("Nurbs surface values are wrong.");
            _oU = orderU;
            _oV = orderV;
            _vCountU = controlCountU;
            _vCountV = controlCountV;
            // Knot counts follow Rhino's order + control count - 2 rule; example: order 4 with 6
            // control points gives 8 knots.
            _kCountU = orderU + controlCountU - 2;
            _kCountV = orderV + controlCountV - 2;
            // Knot and point lists are live lists of the surface, so the setters below write
            // straight into it.
            _knotList1 = _rsrf.KnotsU;
            _knotList2 = _rsrf.KnotsV;
            _cpList = _rsrf.Points;
        }

        #region INurbsSurface3f<NurbsSurface> Members

        public int KnotCountU
        {
            get { return _kCountU; }
        }

        public int KnotCountV
        {
            get { return _kCountV; }
        }

        public double GetUKnot(int index)
        {
            return _knotList1[index];
        }

        public double GetVKnot(int index)
        {
            return _knotList2[index];
        }

        public void SetUKnot(int index, double value)
        {
            _knotList1[index] = value;
        }

        public void SetVKnot(int index, double value)
        {
            _knotList2[index] = value;
        }

        public int VertexCountU
        {
            get { return _vCountU; }
        }

        public int VertexCountV
        {
            get { return _vCountV; }
        }

        public Wb3dPoint GetControlVertex(int u, int v, out double weight)
        {
            // The weight comes back through the out parameter and the location is converted to a
            // Weaverbird point.
            ControlPoint cp = _cpList.GetControlPoint(u, v);
            weight = cp.Weight;
            return Support.Import(cp.Location);
        }

        public void SetControlVertex(int u, int v, Wb3dPoint point, double weight)
        {
            // A fresh control point is built from the location and weight and replaces the one at
            // (u, v).
            ControlPoint cp = new ControlPoint();
            cp.Location = Support.Export(point);
            cp.Weight = weight;
            _cpList.SetControlPoint(u, v, cp);
        }

        public int OrderU
        {
            get { return _oU; }
        }

        public int OrderV
        {
            get { return _oV; }
        }

        #endregion

        #region IWrapper<NurbsSurface> Members

        public NurbsSurface Content
        {
            get { return _rsrf; }
        }
        #endregion
    }
}

/*
 * Holds a mesh as plain arrays: vertex positions, faces made of vertex indices, and optionally
 * per-vertex texture coordinates, colours and vertex normals, plus face normals. One object
 * implements the mesh interface for three vertex types, so the same instance is read or written as
 * positions, coordinates or colours through the matching interface, and the parallel per-vertex
 * arrays must keep the vertex count. Normals are computed on request through the HasNormals and
 * HasFaceNormals setters and are thrown away by Append, while Compact keeps vertex normals aligned
 * with the vertices it keeps. Append also resets the closed and welded states held by the base
 * class to unknown.
 */
using System.Collections.Generic;
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Numbers;

namespace Weaverbird.Geometry.IWeshes
{
    /// <summary>
    /// The core's own mesh: vertices and n-gon faces in arrays of fixed length, written in place by
    /// index. Texture coordinates and colours, when present, run parallel to the vertices and are
    /// reached through the Wb2fPoint and WbDeepRgbColor views of the same object.
    /// </summary>
    public class Wesh : IEquatableWeshBase, IWrapperWesh<Wesh, Wb3fPoint>, IWrapperWesh<Wesh, Wb2fPoint>, IWrapperWesh<Wesh, WbDeepRgbColor>
    {
        private Wb3fPoint[] vertices;
        private WeshFace[] faces;
        /// <summary>
        /// Null while the mesh has no coordinates; HasCoordinates and the Wb2fPoint
        /// InstanceHasImplementation both test this.
        /// </summary>
        private Wb2fPoint[] coordinates;
        private WbDeepRgbColor[] colors;
        /// <summary>
        /// Indexed by vertex. These are a snapshot: SetVertex and SetFace leave them unchanged.
        /// </summary>
        private PointArray<Wb3fPoint> normals;
        /// <summary>
        /// Indexed by face; none of the constructors that take counts create it, only the
        /// HasFaceNormals setter or the copy constructor.
        /// </summary>
        private PointArray<Wb3fPoint> faceNormals;

        public Wesh(int faceLength, int vertexLength)
            : this(faceLength, vertexLength, null, null)
        {
        }

        public Wesh(int faceLength, int vertexLength, bool? isClosed, bool? isWelded)
            : this(faceLength, vertexLength, false, false, false, isClosed, isWelded)
        {
        }

        /// <summary>
        /// Arrays are sized to the given counts at once; coordinates, colours and normals exist
        /// only when asked for.
        /// </summary>
        public Wesh(int faceLength, int vertexLength, bool hasNormals, bool hasCoordinates, bool hasColors, bool? isClosed, bool? isWelded)
        {
            // Vertices start as default points and faces as default faces, which the copy
            // constructor recognises through WeshFace.IsDefault.
            vertices = new Wb3fPoint[vertexLength];
            faces = new WeshFace[faceLength];
            if (hasNormals)
                normals = new PointArray<Wb3fPoint>(vertexLength);
            if (hasCoordinates)
                coordinates = new Wb2fPoint[vertexLength];
            if (hasColors)
                colors = new WbDeepRgbColor[vertexLength];
            // Null means unknown; the base SetOrComputeIsClosed then builds a welded topology to
            // find the closed state.
            _isClosed = isClosed;
            _isWelded = isWelded;
        }

        /// <summary>
        /// Keeps both arrays as given, without copying.
        /// </summary>
        public Wesh(Wb3fPoint[] vertices, WeshFace[] faces)
        {
            // The caller and this mesh share both arrays, so later writes through either are seen
            // by the other. Coordinates, colours and normals start absent and both states are
            // unknown.
            this.vertices = vertices;
            this.faces = faces;
        }

        /// <summary>
        /// Deep copy, with coordinates, colours and normals when the source has them.
        /// </summary>
        public Wesh(IReadOnlyWesh<Wb3fPoint> other)
            : this(other.FaceLength, other.VertexLength, false, false, false, other.IsClosed, other.IsWelded)
        {
            // The chained constructor has already sized the arrays to the source's counts.
            for (int i = 0; i < vertices.Length; i++)
                vertices[i] = other.VertexAt(i);
            for (int i = 0; i < faces.Length; i++)
            {
                // A face never set stays unset, so unfinished meshes copy too.
                WeshFace face = other.FaceAt(i);
                faces[i] = WeshFace.IsDefault(face) ? face : new WeshFace(face);
            }
            IReadOnlyWesh<Wb2fPoint> otherCoordinates = other as IReadOnlyWesh<Wb2fPoint>;
            // The flag says the source has values and the cast gives the view to read them from;
            // unless both hold, the copy has no coordinates.
            if (other.HasCoordinates && otherCoordinates != null)
            {
                coordinates = new Wb2fPoint[vertices.Length];
                for (int i = 0; i < coordinates.Length; i++)
                    coordinates[i] = otherCoordinates.VertexAt(i);
            }
            IReadOnlyWesh<WbDeepRgbColor> otherColors = other as IReadOnlyWesh<WbDeepRgbColor>;
            if (other.HasColors && otherColors != null)
            {
                colors = new WbDeepRgbColor[vertices.Length];
                for (int i = 0; i < colors.Length; i++)
                    colors[i] = otherColors.VertexAt(i);
            }
            // CopyOf builds a new array, so later edits to these normals do not reach the source.
            if (other.HasNormals && other.Normals != null)
                normals = CopyOf(other.Normals);
            if (other.HasFaceNormals && other.FaceNormals != null)
                faceNormals = CopyOf(other.FaceNormals);
        }

        public Wesh Content
        {
            get { return this; }
        }

        /// <summary>
        /// The same object seen through its colour interface; no second mesh is made.
        /// </summary>
        public IWesh<WbDeepRgbColor> ColorsWesh
        {
            get { return this; }
        }

        public IWesh<Wb2fPoint> CoordinatesWesh
        {
            get { return this; }
        }

        public WeshFacesNgons FaceSupport
        {
            // Any face with more than four corners makes the mesh n-gon; with only triangles and
            // quads, or with no faces at all, it reports TrisAndQuads. Every read scans all faces.
            get { return System.Array.Exists(faces, face => face.EdgesVerticesCount > 4) ? WeshFacesNgons.NgonAnyType : WeshFacesNgons.TrisAndQuads; }
        }

        public int FaceLength
        {
            get { return faces.Length; }
        }

        public int VertexLength
        {
            get { return vertices.Length; }
        }

        public bool HasCoordinates
        {
            get { return coordinates != null; }
        }

        public bool HasColors
        {
            get { return colors != null; }
        }

        public bool IsValid
        {
            // Recomputed on every read, with a cost that grows with the vertex and face counts.
            get { return IsValidImplementation(this); }
        }

        public IVertex3fAggregate<Wb3fPoint> Normals
        {
            get { return normals; }
        }

        public IVertex3fAggregate<Wb3fPoint> FaceNormals
        {
            get { return faceNormals; }
        }

        /// <summary>
        /// Setting true computes the vertex normals from the current geometry; false drops them.
        /// </summary>
        public bool HasNormals
        {
            get { return normals != null; }
            set
            {
                // Setting true while normals exist keeps the current values, even if the vertices
                // have moved since they were computed.
                if (value == HasNormals)
                    return;
                if (value)
                {
                    NormalsArray computed = new NormalsArray(this);
                    // Sized by vertex count, so normal i belongs to vertex i.
                    normals = new PointArray<Wb3fPoint>(vertices.Length);
                    for (int i = 0; i < vertices.Length; i++)
                        normals.SetVertex(i, computed.VertexNormalAt(i));
                }
                else
                {
                    normals = null;
                }
            }
        }

        /// <summary>
        /// Works like HasNormals, for the face normals.
        /// </summary>
        public bool HasFaceNormals
        {
            get { return faceNormals != null; }
            set
            {
                if (value == HasFaceNormals)
                    return;
                if (value)
                {
                    NormalsArray computed = new NormalsArray(this);
                    // Sized by face count, so normal i belongs to face i.
                    faceNormals = new PointArray<Wb3fPoint>(faces.Length);
                    for (int i = 0; i < faces.Length; i++)
                        faceNormals.SetVertex(i, computed.FaceNormalAt(i));
                }
                else
                {
                    faceNormals = null;
                }
            }
        }

        /// <summary>
        /// Tells callers whether this view has data: positions always exist, while coordinates and
        /// colours exist only once their arrays do.
        /// </summary>
        bool IReadOnlyWesh<Wb3fPoint>.InstanceHasImplementation
        {
            get { return true; }
        }

        bool IReadOnlyWesh<Wb2fPoint>.InstanceHasImplementation
        {
            get { return HasCoordinates; }
        }

        bool IReadOnlyWesh<WbDeepRgbColor>.InstanceHasImplementation
        {
            get { return HasColors; }
        }

        public Wb3fPoint VertexAt(int index)
        {
            return vertices[index];
        }

        Wb2fPoint IReadOnlyVertex3fAggregate<Wb2fPoint>.VertexAt(int index)
        {
            // Indexing the null array throws NullReferenceException when the mesh has no
            // coordinates, so callers check HasCoordinates first.
            return coordinates[index];
        }

        WbDeepRgbColor IReadOnlyVertex3fAggregate<WbDeepRgbColor>.VertexAt(int index)
        {
            return colors[index];
        }

        public void SetVertex(int index, Wb3fPoint value)
        {
            vertices[index] = value;
        }

        /// <summary>
        /// The first write creates the coordinate array, one entry per vertex.
        /// </summary>
        void IVertex3fAggregate<Wb2fPoint>.SetVertex(int index, Wb2fPoint value)
        {
            if (coordinates == null)
                coordinates = new Wb2fPoint[vertices.Length];
            coordinates[index] = value;
        }

        void IVertex3fAggregate<WbDeepRgbColor>.SetVertex(int index, WbDeepRgbColor value)
        {
            if (colors == null)
                colors = new WbDeepRgbColor[vertices.Length];
            colors[index] = value;
        }

        public Wb3fPoint[] UncoverPrivateVertexArray()
        {
            // Returns the live array rather than a copy, so writes into it change the mesh
            // directly.
            return vertices;
        }

        Wb2fPoint[] IReadOnlyWesh<Wb2fPoint>.UncoverPrivateVertexArray()
        {
            // Null while the mesh has no coordinates.
            return coordinates;
        }

        WbDeepRgbColor[] IReadOnlyWesh<WbDeepRgbColor>.UncoverPrivateVertexArray()
        {
            return colors;
        }

        public void CommitPrivateVertexArray(Wb3fPoint[] finalVertices)
        {
            // Replaces the array without any check; the caller has to keep coordinates, colours
            // and normals the same length as the new array.
            vertices = finalVertices;
        }

        void IWesh<Wb2fPoint>.CommitPrivateVertexArray(Wb2fPoint[] finalVertices)
        {
            coordinates = finalVertices;
        }

        void IWesh<WbDeepRgbColor>.CommitPrivateVertexArray(WbDeepRgbColor[] finalVertices)
        {
            colors = finalVertices;
        }

        public WeshFace FaceAt(int index)
        {
            return faces[index];
        }

        public int FacesWithNSides(int n)
        {
            int count = 0;
            for (int i = 0; i < faces.Length; i++)
            {
                // Counts exact matches only: n = 3 counts triangles and leaves quads out.
                if (faces[i].EdgesVerticesCount == n)
                    count++;
            }
            return count;
        }

        public void SetFace(int i, int A, int B, int C, int D)
        {
            faces[i] = new WeshFace(A, B, C, D);
        }

        public void SetFace(int i, int A, int B, int C)
        {
            faces[i] = new WeshFace(A, B, C);
        }

        /// <summary>
        /// Stores a copy, so the caller may reuse the face it passed.
        /// </summary>
        public void SetFace(int i, WeshFace weshFace)
        {
            faces[i] = new WeshFace(weshFace);
        }

        public void ReverseFace(int i)
        {
            faces[i] = faces[i].Reversed();
        }

        /// <summary>
        /// Adds the vertices and faces of each mesh after the present ones, shifting their face
        /// indices by the vertex count before them. Coordinates and colours this mesh has are
        /// extended with the others' values, or defaults. Normals are dropped, and the closed and
        /// welded states become unknown.
        /// </summary>
        public void Append(IEnumerable<IReadOnlyWesh<Wb3fPoint>> weshes)
        {
            List<Wb3fPoint> newVertices = new List<Wb3fPoint>(vertices);
            List<WeshFace> newFaces = new List<WeshFace>(faces);
            // Extended only when this mesh already has them; if it has none, the appended meshes'
            // values are ignored.
            List<Wb2fPoint> newCoordinates = coordinates == null ? null : new List<Wb2fPoint>(coordinates);
            List<WbDeepRgbColor> newColors = colors == null ? null : new List<WbDeepRgbColor>(colors);
            foreach (IReadOnlyWesh<Wb3fPoint> wesh in weshes)
            {
                // Null entries in the sequence are skipped.
                if (wesh == null)
                    continue;
                // Example: this mesh has 4 vertices, so the first appended mesh's face (0,1,2)
                // becomes (4,5,6); a second mesh added after a 3-vertex one gets offset 7.
                int offset = newVertices.Count;
                // A mesh lacking the flag or the view adds default values, which keeps the
                // parallel lists the same length as the vertices.
                IReadOnlyWesh<Wb2fPoint> otherCoordinates = wesh.HasCoordinates ? wesh as IReadOnlyWesh<Wb2fPoint> : null;
                IReadOnlyWesh<WbDeepRgbColor> otherColors = wesh.HasColors ? wesh as IReadOnlyWesh<WbDeepRgbColor> : null;
                for (int i = 0; i < wesh.VertexLength; i++)
                {
                    newVertices.Add(wesh.VertexAt(i));
                    if (newCoordinates != null)
                        newCoordinates.Add(otherCoordinates == null ? default(Wb2fPoint) : otherCoordinates.VertexAt(i));
                    if (newColors != null)
                        newColors.Add(otherColors == null ? default(WbDeepRgbColor) : otherColors.VertexAt(i));
                }
                for (int i = 0; i < wesh.FaceLength; i++)
                    newFaces.Add(new WeshFace(wesh.FaceAt(i), offset));
            }
            vertices = newVertices.ToArray();
            faces = newFaces.ToArray();
            if (newCoordinates != null)
                coordinates = newCoordinates.ToArray();
            if (newColors != null)
                colors = newColors.ToArray();
            // Dropped rather than extended, since nothing here computes normals for the appended
            // vertices.
            normals = null;
            faceNormals = null;
            // The next SetOrComputeIsClosed(null) call works the closed state out again from the
            // merged geometry.
            _isClosed = null;
            _isWelded = null;
        }

        /// <summary>
        /// Removes the vertices that no face uses, keeping the order of the others, and remaps the
        /// faces; coordinates, colours and vertex normals follow their vertices.
        /// </summary>
        public void Compact()
        {
            // Ends up holding -1 for each unused vertex and the new index for each used one.
            int[] map = new int[vertices.Length];
            for (int i = 0; i < map.Length; i++)
                map[i] = -1;
            for (int i = 0; i < faces.Length; i++)
            {
                for (int j = 0; j < faces[i].EdgesVerticesCount; j++)
                    map[faces[i][j]] = 0;
            }
            int count = 0;
            for (int i = 0; i < map.Length; i++)
            {
                // Example: 5 vertices with faces using 0, 2, 3 and 4 give map [0,-1,1,2,3] and
                // count 4.
                if (map[i] == 0)
                    map[i] = count++;
            }
            // When every vertex is used, the arrays and the faces are left exactly as they are.
            if (count == vertices.Length)
                return;
            vertices = Keep(vertices, map, count);
            if (coordinates != null)
                coordinates = Keep(coordinates, map, count);
            if (colors != null)
                colors = Keep(colors, map, count);
            // Face normals are left alone, since the number and order of faces do not change.
            if (normals != null)
                normals.CommitPrivateVertexArray(Keep(normals.UncoverPrivateVertexArray(), map, count));
            for (int i = 0; i < faces.Length; i++)
            {
                int length = faces[i].EdgesVerticesCount;
                int[] indices = new int[length];
                for (int j = 0; j < length; j++)
                    indices[j] = map[faces[i][j]];
                // Using the map above, face (2,3,4) becomes (1,2,3).
                faces[i] = new WeshFace(indices);
            }
        }

        public IWeshFactory<Wesh, Wb3fPoint> GetConstructor()
        {
            return WeshFactory.Instance;
        }

        public IWrapperWesh<Wesh, Wb3fPoint> PrepareForDocument()
        {
            return this;
        }

        /// <summary>
        /// Moves values[i] to slot map[i] and drops entries whose map value is -1; values must be
        /// at least as long as map.
        /// </summary>
        private static T[] Keep<T>(T[] values, int[] map, int count)
        {
            T[] kept = new T[count];
            for (int i = 0; i < map.Length; i++)
            {
                if (map[i] >= 0)
                    kept[map[i]] = values[i];
            }
            return kept;
        }

        private static PointArray<Wb3fPoint> CopyOf(IVertex3fAggregate<Wb3fPoint> source)
        {
            // Copies element by element into a new array sized to the source, so the copy and the
            // source never share storage.
            PointArray<Wb3fPoint> copy = new PointArray<Wb3fPoint>(source.VertexLength);
            for (int i = 0; i < source.VertexLength; i++)
                copy.SetVertex(i, source.VertexAt(i));
            return copy;
        }
    }
}

/*
 * Presents a mesh that stores its vertices as T as though they were of type U, by wrapping an
 * IWrapperWesh<W, T> and passing nearly every member straight through to it. Vertex values that
 * cross the boundary are converted with a default-valued V, whose Retrieve overloads map U to T on
 * the way in and T to U on the way out. The face and vertex setters first raise SettingFace or
 * SettingVertex and only then write to the wrapped mesh. PrepareForDocument drops those
 * subscribers before returning the inner mesh's result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Logic;
using Weaverbird.Numbers;
using Weaverbird.Storage;

namespace Weaverbird.Geometry.IWeshes
{
    public class WeshTypeTranslatorDecorator<T, U, V, W> : IVertex3fAggregate<U>, IWesh<U>, IWrapperWesh<W, U>
        where T : struct, IPrecisionEquatable<T>, ICalculable<T>
        where U : struct, IPrecisionEquatable<U>, ICalculable<U>
        where V : struct, ITypeTranslator<U, T>
    {
        /// <summary>
        /// The wrapped mesh that holds the T vertices, faces, normals and colors; set only by the
        /// constructor, so every forwarded member reads and writes its state.
        /// </summary>
        private IWrapperWesh<W, T> _iWrapperWesh;

        public WeshTypeTranslatorDecorator(IWrapperWesh<W, T> iWrapperWesh)
        {
            _iWrapperWesh = iWrapperWesh;
        }

        /// <summary>
        /// Raised by each SetFace overload with the index and face before the wrapped mesh changes;
        /// cleared by PrepareForDocument.
        /// </summary>
        public event EventHandler<FaceSetEventArgs> SettingFace;

        /// <summary>
        /// Raised by SetVertex with the untranslated U value, before the value is converted and
        /// written.
        /// </summary>
        public event EventHandler<VertexSetEventArgs<U>> SettingVertex;

        public IWesh<Numbers.WbDeepRgbColor> ColorsWesh { get { return _iWrapperWesh.ColorsWesh; } }

        public W Content { get { return _iWrapperWesh.Content; } }

        public IWesh<Wb2fPoint> CoordinatesWesh { get { return _iWrapperWesh.CoordinatesWesh; } }

        /// <summary>
        /// How many vertices does a face in the mesh consist of. Normally 4 but also check for 3
        /// to be sure
        /// </summary>
        public int FaceLength
        {
            get { return _iWrapperWesh.FaceLength; }
        }

        public IVertex3fAggregate<Wb3fPoint> FaceNormals { get { return _iWrapperWesh.FaceNormals; } }

        public WeshFacesNgons FaceSupport { get { return _iWrapperWesh.FaceSupport; } }

        public bool HasColors { get { return _iWrapperWesh.HasColors; } }
        public bool HasCoordinates { get { return _iWrapperWesh.HasCoordinates; } }
        public bool HasFaceNormals { get { return _iWrapperWesh.HasFaceNormals; } set { _iWrapperWesh.HasFaceNormals = value; } }
        public bool HasNormals { get { return _iWrapperWesh.HasNormals; } set { _iWrapperWesh.HasNormals = value; } }

        bool IReadOnlyWesh<U>.InstanceHasImplementation
        {
            get { return _iWrapperWesh.InstanceHasImplementation; }
        }

        public bool? IsClosed { get { return _iWrapperWesh.IsClosed; } }

        public bool IsValid { get { return _iWrapperWesh.IsValid; } }

        public bool? IsWelded { get { return _iWrapperWesh.IsWelded; } }

        public IVertex3fAggregate<Wb3fPoint> Normals { get { return _iWrapperWesh.Normals; } }

        public int VertexLength
        {
            get { return _iWrapperWesh.VertexLength; }
        }

        public void Append(IEnumerable<IReadOnlyWesh<Wb3fPoint>> iWeshes)
        {
            _iWrapperWesh.Append(iWeshes);
        }

        /// <summary>
        /// Converts element by element into a new T array of the same length and commits that, so
        /// the caller's U array itself is not handed to the wrapped mesh; an empty array commits an
        /// empty T array.
        /// </summary>
        public void CommitPrivateVertexArray(U[] privateVertexArray)
        {
            V typeTranslator = default(V);
            T[] temp = new T[privateVertexArray.Length];
            for (int i = 0; i < temp.Length; i++)
            {
                temp[i] = typeTranslator.Retrieve(privateVertexArray[i]);
            }
            _iWrapperWesh.CommitPrivateVertexArray(temp);
        }

        public void Compact()
        {
            _iWrapperWesh.Compact();
        }

        /// <param name="value">
        /// Value may be null. If value is null the meshes closedness will be computed automatically (heavier);
        /// </param>
        public bool SetOrComputeIsClosed(bool? value)
        {
            return _iWrapperWesh.SetOrComputeIsClosed(value);
        }

        public bool Equals(object other, IPrecision precision)
        {
            return _iWrapperWesh.Equals(other, precision);
        }

        public override bool Equals(object other)
        {
            return _iWrapperWesh.Equals(other);
        }

        public WeshFace FaceAt(int index)
        {
            return _iWrapperWesh.FaceAt(index);
        }

        public int FacesWithNSides(int n)
        {
            return _iWrapperWesh.FacesWithNSides(n);
        }

        public IWeshFactory<W, Wb3fPoint> GetConstructor()
        {
            return _iWrapperWesh.GetConstructor();
        }

        public override int GetHashCode()
        {
            return _iWrapperWesh.GetHashCode();
        }

        /// <summary>
        /// With both events cleared, handlers attached to this decorator stop firing; the value
        /// returned is what the wrapped mesh prepares, not this decorator.
        /// </summary>
        public IWrapperWesh<W, Wb3fPoint> PrepareForDocument()
        {
            SettingFace = null;
            SettingVertex = null;
            return _iWrapperWesh.PrepareForDocument();
        }

        public void SendToDocument(IDocument doc)
        {
            _iWrapperWesh.SendToDocument(doc);
        }

        /// <summary>
        /// Handlers run before the write, so an exception from a handler leaves the wrapped mesh's
        /// face unchanged.
        /// </summary>
        public void SetFace(int i, int A, int B, int C, int D)
        {
            if (SettingFace != null)
            {
                SettingFace(this, new FaceSetEventArgs(i, new WeshFace(A, B, C, D)));
            }
            _iWrapperWesh.SetFace(i, A, B, C, D);
        }

        public void SetFace(int i, int A, int B, int C)
        {
            if (SettingFace != null)
            {
                SettingFace(this, new FaceSetEventArgs(i, new WeshFace(A, B, C)));
            }
            _iWrapperWesh.SetFace(i, A, B, C);
        }

        public void SetFace(int i, WeshFace weshFace)
        {
            if (SettingFace != null)
            {
                SettingFace(this, new FaceSetEventArgs(i, weshFace));
            }
            _iWrapperWesh.SetFace(i, weshFace);
        }

        /// <summary>
        /// Handlers see the value as given, and the wrapped mesh receives Retrieve(value) as T; a
        /// throwing handler prevents the write.
        /// </summary>
        public void SetVertex(int index, U value)
        {
            if (SettingVertex != null)
            {
                SettingVertex(this, new VertexSetEventArgs<U>(index, value));
            }

            V typeTranslator = default(V);
            _iWrapperWesh.SetVertex(index, typeTranslator.Retrieve(value));
        }

        public void ReverseFace(int i)
        {
            _iWrapperWesh.ReverseFace(i);
        }

        public override string ToString()
        {
            return _iWrapperWesh.ToString();
        }

        /// <summary>
        /// This will return a copy array, so no need for conditional copying
        /// </summary>
        public U[] UncoverPrivateVertexArray()
        {
            T[] origins = _iWrapperWesh.UncoverPrivateVertexArray();
            V typeTranslator = default(V);
            var arr = new U[origins.Length];
            for (int i = 0; i < origins.Length; i++)
            {
                arr[i] = typeTranslator.Retrieve(origins[i]);
            }
            return arr;
        }

        /// <summary>
        /// Converts one vertex per call, whereas UncoverPrivateVertexArray converts all of them in
        /// a single pass.
        /// </summary>
        public U VertexAt(int index)
        {
            V typeTranslator = default(V);
            return typeTranslator.Retrieve(_iWrapperWesh.VertexAt(index));
        }
    }
}

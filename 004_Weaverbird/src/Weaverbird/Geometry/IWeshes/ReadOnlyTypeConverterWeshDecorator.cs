/*
 * Lets a read-only mesh whose vertices are of type T be read as a mesh of type U. Only vertex
 * reads go through V: each T is turned into a U when it is asked for, and no converted array is
 * cached. Counts, faces, flags, both sets of normals, closed-state computation, equality and
 * document output are forwarded to the wrapped mesh unchanged.
 */
using Weaverbird.Geometry.IPoints;
using Weaverbird.Logic;
using Weaverbird.Numbers;
using Weaverbird.Storage;

namespace Weaverbird.Geometry.IWeshes
{
    /// <summary>
    /// Exposes a read-only mesh stored with vertex type T as a mesh of vertex type U, converting
    /// each vertex through a default instance of V; the read-only twin of
    /// WeshTypeTranslatorDecorator. All other members pass straight through.
    /// </summary>
    internal sealed class ReadOnlyTypeConverterWeshDecorator<T, U, V> : IReadOnlyWesh<U>
        where T : struct, IPrecisionEquatable<T>, ICalculable<T>
        where U : struct, IPrecisionEquatable<U>, ICalculable<U>
        where V : struct, ITypeTranslator<U, T>
    {
        /// <summary>
        /// The only state this object keeps; every member reads through to it, so later changes to
        /// the wrapped mesh show here at once.
        /// </summary>
        private IReadOnlyWesh<T> wesh;

        public ReadOnlyTypeConverterWeshDecorator(IReadOnlyWesh<T> wesh)
        {
            this.wesh = wesh;
        }

        public int VertexLength
        {
            get { return this.wesh.VertexLength; }
        }

        public bool? IsWelded
        {
            get { return this.wesh.IsWelded; }
        }

        public WeshFacesNgons FaceSupport
        {
            get { return this.wesh.FaceSupport; }
        }

        public int FaceLength
        {
            get { return this.wesh.FaceLength; }
        }

        public bool IsValid
        {
            get { return this.wesh.IsValid; }
        }

        public bool InstanceHasImplementation
        {
            get { return this.wesh.InstanceHasImplementation; }
        }

        /// <summary>
        /// Normals stay Wb3fPoint whatever T and U are, so they are handed through without
        /// translation.
        /// </summary>
        public IVertex3fAggregate<Wb3fPoint> Normals
        {
            get { return this.wesh.Normals; }
        }

        public bool HasNormals
        {
            get { return this.wesh.HasNormals; }
        }

        public IVertex3fAggregate<Wb3fPoint> FaceNormals
        {
            get { return this.wesh.FaceNormals; }
        }

        public bool HasFaceNormals
        {
            get { return this.wesh.HasFaceNormals; }
        }

        public bool HasCoordinates
        {
            get { return this.wesh.HasCoordinates; }
        }

        public bool HasColors
        {
            get { return this.wesh.HasColors; }
        }

        public bool? IsClosed
        {
            get { return this.wesh.IsClosed; }
        }

        public U VertexAt(int index)
        {
            // A fresh zero-initialised V is made for each call, so the decorator keeps no
            // translator state between reads.
            V typeTranslator = default(V);
            return typeTranslator.Retrieve(this.wesh.VertexAt(index));
        }

        /// <summary>
        /// Returns a converted copy, so writes to it never reach the wrapped mesh.
        /// </summary>
        public U[] UncoverPrivateVertexArray()
        {
            T[] origins = this.wesh.UncoverPrivateVertexArray();
            V typeTranslator = default(V);
            // Sized to the wrapped array's length, so a default U is never left in the result.
            U[] result = new U[origins.Length];
            for (int i = 0; i < origins.Length; i++)
            {
                result[i] = typeTranslator.Retrieve(origins[i]);
            }
            return result;
        }

        public WeshFace FaceAt(int index)
        {
            // Faces hold only vertex indices, which do not depend on the vertex type, so they pass
            // through as they are.
            return this.wesh.FaceAt(index);
        }

        public int FacesWithNSides(int n)
        {
            return this.wesh.FacesWithNSides(n);
        }

        public bool SetOrComputeIsClosed(bool? isClosed)
        {
            // The state is stored on or computed by the wrapped mesh, not kept here.
            return this.wesh.SetOrComputeIsClosed(isClosed);
        }

        public bool Equals(object other, IPrecision precision)
        {
            // Compares the wrapped T mesh, not the converted U vertices, against the other object.
            return this.wesh.Equals(other, precision);
        }

        public void SendToDocument(IDocument document)
        {
            // The document receives the wrapped mesh itself, not this decorator.
            this.wesh.SendToDocument(document);
        }
    }
}

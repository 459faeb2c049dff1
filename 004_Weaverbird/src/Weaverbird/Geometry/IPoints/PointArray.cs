/*
 * Stores a sequence of points in a plain T array and exposes it through several aggregate
 * interfaces for indexed access, resizing, ring closing, copying, equality and hashing. The array
 * field is the only state. VertexLength, IsClosed, Vertices and CommitPrivateVertexArray replace
 * that array, while SetVertex, the indexer and Clear write into it in place. The array constructor
 * and UncoverPrivateVertexArray share one array object with the caller, so writes made by either
 * side are seen by both until a resize swaps the array. Equality compares vertex by vertex against
 * any IReadOnlyVertex3fAggregate of the same T.
 */
namespace Weaverbird.Geometry.IPoints
{
    using Weaverbird.Numbers;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;
    using System;

    /// <summary>
    /// A basic point collection
    /// </summary>
    [SerializableAttribute(), XmlType(TypeName = "Vs"), System.Diagnostics.DebuggerDisplay("Count = {VertexLength}")]
    public class PointArray<T> : IPointArray<T, T>, IReadOnlyVertex3fAggregate<T>, IVertex3fAggregate<T>, IEquatable<IReadOnlyVertex3fAggregate<T>>, IPrecisionEquatable<IReadOnlyVertex3fAggregate<T>>, IPrecisionEquatable
        where T : struct, ICalculable<T>, IPrecisionEquatable<T>
    {
        /// <summary>
        /// One shared zero-length array, so each serialization-created instance starts empty
        /// without allocating.
        /// </summary>
        private static readonly T[] _empty = new T[0];

        /// <summary>
        /// Used for XML serialization - Do not use
        /// </summary>
        private PointArray()
        {
            // XmlSerializer calls this constructor and then fills the array through the Vertices
            // setter.
            this._array = PointArray<T>._empty;
        }

        /// <summary>
        /// Keeps the caller's array itself rather than a copy, after rejecting null and zero-length
        /// input.
        /// </summary>
        public PointArray(T[] array)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if (array.Length < 1)
            {
                throw new ArgumentOutOfRangeException("array", "Array is empty");
            }
            this._array = array;
        }

        public PointArray(int size)
        {
            // Every slot starts as default(T); a negative size throws from the array allocation.
            this._array = new T[size];
        }

        T[] _array;

        public void SetVertex(int index, T point)
        {
            // No checks beyond the array's own bounds check.
            this._array[index] = point;
        }

        public T VertexAt(int index)
        {
            return this._array[index];
        }

        /// <summary>
        /// Returns the number of coordinates that are stored in this aggregate
        /// </summary>
        [XmlIgnore()]
        public override int VertexLength
        {
            get
            {
                return this._array.Length;
            }
            set
            {
                // Array.Resize allocates a new array, keeping leading entries and padding with
                // default(T), so any array handed out earlier no longer tracks this instance.
                System.Array.Resize(ref this._array, value);
            }
        }
        /// <summary>
        /// Used for XML-Serialization - Do not use
        /// </summary>
        [XmlElement(ElementName = "P")]
        public T[] Vertices
        {
            get
            {
                return this._array;
            }
            set
            {
                // A null array read from XML becomes an empty array, so VertexLength never
                // dereferences null.
                this._array = value ?? new T[0];
            }
        }

        public override T this[int index]
        {
            get
            {
                return this._array[index];
            }
            [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "Should be reviewed, but still no changes (2005-03-29)")]
            set
            {
                this._array[index] = value;
            }
        }

        public object SyncRoot
        {
            get
            {
                // An array's SyncRoot is the array itself, so the lock object changes whenever the
                // array is resized or replaced.
                return this._array.SyncRoot;
            }
        }

        public void Reverse()
        {
            NumberUtil.ReverseEntries(this._array);
        }

        public bool SetOrComputeIsClosed(bool? value)
        {
            this.IsClosed = value;
            // Passing null leaves the points unchanged, so the call just reports the computed
            // state.
            return this.IsClosed.Value;
        }

        [XmlIgnore()]
        public bool? IsClosed
        {
            get
            {
                int l = this.VertexLength;
                // Closed means more than one vertex and first equal to last at zero tolerance, so
                // the getter never returns null.
                return ((l > 1) && this._array[0].Equals(this._array[l - 1], Precision.ZeroToleranceInstance));
            }
            set
            {
                // Prevents appending a second closing vertex to an already closed ring, or
                // trimming a vertex from an open one.
                if (value == this.IsClosed)
                    return;

                if (value.HasValue && value.Value)
                {
                    // Closing appends a copy of the first vertex, so [A,B,C] becomes [A,B,C,A].
                    // The next line reads VertexLength after the resize, so it targets the new
                    // last slot.
                    System.Array.Resize(ref this._array, (this.VertexLength + 1));
                    this._array[this.VertexLength - 1] = this._array[0];
                }
                else if (value.HasValue && value.Value == false)
                {
                    // Reached only when the array is currently closed, so it holds at least two
                    // vertices and [A,B,C,A] becomes [A,B,C].
                    System.Array.Resize(ref this._array, (this.VertexLength - 1));
                }
            }
        }

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            // The field is read once when enumeration starts, so a later resize does not affect
            // that pass, but writes through SetVertex do.
            foreach (var item in this._array)
            {
                yield return item;
            }
        }

        public void CopyTo(IVertex3fAggregate<T> vertices)
        {
            // The target must be at least as long as this array; copying starts at index 0, and
            // any extra target vertices are left as they were.
            if (vertices.VertexLength < this._array.LongLength)
            {
                throw new ArgumentOutOfRangeException("vertices");
            }
            for (int i = 0; i < this._array.Length; i++)
            {
                vertices.SetVertex(i, this._array[i]);
            }
        }

        /// <summary>
        /// To be used for performance operatimizations - do not use otherwise
        /// <para>
        ///     Warning: This may change or optimally even vanish in future versions
        /// </para>
        /// </summary>
        /// <returns>The internal used T array</returns>
        public override T[] UncoverPrivateVertexArray()
        {
            // Returns the live array, not a copy, so writes into it change this aggregate
            // directly.
            return this._array;
        }

        public void CommitPrivateVertexArray(T[] tarray)
        {
            // The given array becomes the backing store as it is, with no length check.
            _array = tarray;
        }

        public void Clear()
        {
            // Resets every vertex to default(T) but keeps the length, so VertexLength does not
            // change.
            Array.Clear(this._array, 0, this._array.Length);
        }

        public void CopyTo(Wb3fPoint[] array, int index)
        {
            this._array.CopyTo(array, index);
        }

        public bool IsReadOnly
        {
            get
            {
                // Arrays report false here, so this is always false.
                return this._array.IsReadOnly;
            }
        }

        public bool? IsWelded
        {
            get
            {
                // Returns true whatever the vertices are.
                return (true);
            }
        }

        #region IEquatable<Vertices> Members

        public bool Equals(object other, IPrecision precision)
        {
            // Accepts any IReadOnlyVertex3fAggregate of T, not only PointArray, so other
            // aggregates holding the same vertices compare equal.
            return (other is IReadOnlyVertex3fAggregate<T>) && this.Equals((IReadOnlyVertex3fAggregate<T>)other, precision);

        }
        #region IEquatable<IReadOnlyVertex3fAggregate<T>> Members

        public bool Equals(IReadOnlyVertex3fAggregate<T> other, IPrecision precision)
        {
            if (other == null)
                return false;

            // Lengths must match before any vertex is compared; the order matters, so a reversed
            // ring is unequal.
            if (this.VertexLength != other.VertexLength)
                return false;

            for (Int32 i=0; i<this.VertexLength; i++)
            {
                if (!this._array[i].Equals(other.VertexAt(i), precision))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion
        public override bool Equals(object other)
        {
            // Object equality uses zero tolerance; pass an IPrecision for looser matching.
            return Equals(other, Precision.ZeroToleranceInstance);
        }

        public bool Equals(IReadOnlyVertex3fAggregate<T> other)
        {
            return Equals(other, Precision.ZeroToleranceInstance);
        }

        #endregion

        public override int GetHashCode()
        {
            // The length shifted left by 7 (384 for three vertices) is XORed with each vertex
            // hash. XOR ignores order, so a reversed array hashes the same although Equals returns
            // false.
            int result = this._array.Length << 7;
            for (int i = 0; i < this._array.Length; i++)
            {
                result ^= this._array[i].GetHashCode();
            }
            return result;
        }
        #region Array

        public static void CopyVertices(IReadOnlyVertex3fAggregate<T> origin, int oStart, IVertex3fAggregate<T> target, int tStart, int length)
        {
            // These checks require that the origin range and the target range both fit. With an
            // origin of 5 vertices and oStart 2, a length of 3 passes but 4 throws "origin is too
            // short".
            if (length < 0)
            {
                throw new IndexOutOfRangeException("length is less than 0");
            }
            if (length > (origin.VertexLength - oStart))
            {
                throw new IndexOutOfRangeException("origin is too short");
            }
            if (length > (target.VertexLength - tStart))
            {
                throw new IndexOutOfRangeException("target is too short");
            }

            int end = (oStart + length);
            int k = oStart;
            // i walks the target from tStart while k walks the origin from oStart, one step each
            // per copy.
            for (int i = tStart; k < end; i++)
            {
                target.SetVertex(i, origin.VertexAt(k));
                k++;
            }
        }

        public static void CopyVertices(IReadOnlyVertex3fAggregate<T> origin, IVertex3fAggregate<T> target, int length)
        {
            // Copies from index 0 of the origin to index 0 of the target.
            CopyVertices(origin, 0, target, 0, length);
        }

        public static void CopyVertices(System.Collections.Generic.IList<T> origin, int oStart, IVertex3fAggregate<T> target, int tStart, int length)
        {
            if (length < 0)
            {
                throw new IndexOutOfRangeException("length is less than 0");
            }
            // Same rules as the aggregate overload, with the list's Count as the origin length.
            if (length > (origin.Count - oStart))
            {
                throw new IndexOutOfRangeException("origin is too short");
            }
            if (length > (target.VertexLength - tStart))
            {
                throw new IndexOutOfRangeException("target is too short");
            }

            int end = (oStart + length);
            int k = oStart;
            for (int i = tStart; k < end; i++)
            {
                target.SetVertex(i, origin[k]);
                k++;
            }
        }

        public static void CopyVertices(System.Collections.Generic.IList<T> origin, IVertex3fAggregate<T> target, int length)
        {
            CopyVertices(origin, 0, target, 0, length);
        }

        public static PointArray<T> CreateNew(int size)
        {
            return new PointArray<T>(size);
        }
        /// <summary>
        /// Determines the index of a specific item in the
        /// <see cref="PointArray{T}"/>
        /// .
        /// </summary>
        /// <param name="item">The object to locate in the
        /// <see cref="PointArray{T}"/>
        /// .</param>
        /// <returns>The index of <paramref name="item"/> if found in the list; otherwise, -1.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes", Justification="There should not be derived classes")]
        public int IndexOf(T item)
        {
            // Array.IndexOf uses the default equality comparer, so this is an exact match, not an
            // IPrecision tolerance.
            return Array.IndexOf(this._array, item);
        }
        #endregion

        public void CopyTo(T[] array, int arrayIndex)
        {
            // The destination must have room from arrayIndex on, or Array.CopyTo throws.
            this._array.CopyTo(array, arrayIndex);
        }

        public void CopyTo(Array array, int index)
        {
            this._array.CopyTo(array, index);
        }

    }
}

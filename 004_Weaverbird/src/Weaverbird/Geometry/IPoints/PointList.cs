/*
 * Gives the PointArray aggregate behaviour over an IList of U instead of an array, holding either
 * the list passed in or one it creates. Reads and writes go to the list by index. Closing or
 * opening a ring adds or removes the last item in place instead of reallocating. Equality and
 * hashing follow the same vertex-by-vertex rules as PointArray.
 */
namespace Weaverbird.Geometry.IPoints
{
    using Weaverbird.Numbers;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A basic point collection
    /// </summary>
    [SerializableAttribute(), XmlType(TypeName = "Vl"), System.Diagnostics.DebuggerDisplay("Count = {VertexLength}")]
    internal class PointList<T, U> : IPointArray<U, U>, IVertex3fAggregate<U>, IReadOnlyVertex3fAggregate<U>, IEquatable<IReadOnlyVertex3fAggregate<U>>, IPrecisionEquatable<IReadOnlyVertex3fAggregate<U>>, IPrecisionEquatable
        where T : IList<U>, new()
        where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    {

        /// <summary>
        /// Keeps the caller's list, not a copy, so later changes made by either side are shared; a
        /// null or empty list is rejected.
        /// </summary>
        public PointList(T list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            if (list.Count < 1)
            {
                throw new ArgumentOutOfRangeException("list", "List is empty");
            }
            this._array = list;
        }

        public PointList(int size)
        {
            // A fresh T is filled with size default values, and a size of zero or less leaves it
            // empty.
            this._array = new T();
            for (int i = 0; i < size; i++)
            {
                this._array.Add(default(U));
            }
        }

        T _array;

        public void SetVertex(int index, U point)
        {
            this._array[index] = point;
        }

        public U VertexAt(int index)
        {
            return this._array[index];
        }
        [XmlIgnore()]
        public override int VertexLength
        {
            // The vertex count is the list's live Count, so it follows Add and RemoveAt.
            get { return this._array.Count; }
            set { throw new NotImplementedException(); }
        }

        public override U this[int index]
        {
            get { return this._array[index]; }
            [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "Should be reviewed, but still no changes (2005-03-29)")]
            set { this._array[index] = value; }
        }

        [XmlIgnore()]
        public bool? IsClosed
        {
            get
            {
                int l = this.VertexLength;
                // Same rule as PointArray: more than one item, and the first equals the last at
                // zero tolerance.
                return ((l > 1) && this._array[0].Equals(this._array[l - 1], Precision.ZeroToleranceInstance));
            }
            set
            {
                if (value == this.IsClosed)
                    return;

                // A null value gets past the early return, because the getter never returns null,
                // but matches neither branch, so nothing changes. True appends the first item and
                // false removes the last one.
                if ((value == true))
                {
                    this._array.Add(this._array[0]);
                }
                else if (value == false)
                {
                    this._array.RemoveAt(this._array.Count - 1);
                }
            }
        }

        public override U[] UncoverPrivateVertexArray()
        {
            throw new NotImplementedException();
        }

        public bool? IsWelded
        {
            get
            {
                // Returns true whatever the list holds.
                return (true);
            }
        }

        #region IEquatable<Vertices> Members

        public bool Equals(object other, IPrecision precision)
        {
            return (other is IReadOnlyVertex3fAggregate<U>) && this.Equals((IReadOnlyVertex3fAggregate<U>)other, precision);

        }
        #region IEquatable<IReadOnlyVertex3fAggregate<T>> Members

        public bool Equals(IReadOnlyVertex3fAggregate<U> other, IPrecision precision)
        {
            if (other == null)
                return false;

            // A count mismatch returns false before any item is compared, and items are then
            // compared pairwise in order.
            if (this.VertexLength != other.VertexLength)
                return false;

            for (Int32 i = 0; i < this.VertexLength; i++)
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
            return Equals(other, Precision.ZeroToleranceInstance);
        }

        /// <summary>
        /// Zero-tolerance comparison; the explicit IEquatable implementation below routes through
        /// here.
        /// </summary>
        public bool EqualsAggregate(IReadOnlyVertex3fAggregate<U> other)
        {
            return Equals(other, Precision.ZeroToleranceInstance);
        }

        bool IEquatable<IReadOnlyVertex3fAggregate<U>>.Equals(IReadOnlyVertex3fAggregate<U> other)
        {
            return this.EqualsAggregate(other);
        }

        #endregion

        public override int GetHashCode()
        {
            // The count shifted left by 7 is XORed with each item hash, the same scheme PointArray
            // uses, so equal sequences of either type hash alike.
            int result = this._array.Count << 7;
            for (int i = 0; i < this._array.Count; i++)
            {
                result ^= this._array[i].GetHashCode();
            }
            return result;
        }
    }
}

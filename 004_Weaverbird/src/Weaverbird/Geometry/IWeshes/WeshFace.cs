/*
 * Stores one polygon face of a mesh as a list of vertex indices held in an int array that can be
 * larger than the count in use. A face is built from explicit indices, lists, other faces (shifted
 * or reversed), XML text or topology data, and can grow one index at a time through Add, which
 * doubles capacity when needed. Equality and hashing compare indices in order, so Canonicalize is
 * used to bring rotated or reversed faces to one form before comparing. Geometric helpers look
 * indices up in a vertex collection to average vertices or sum the angles around a centre.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Serialization;
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;


namespace Weaverbird.Geometry.IWeshes
{
    /// <summary>
    /// Serialized by XmlSerializer as element type F, with the indices written as text through
    /// Representation. Copies of this struct share one array but keep their own count, so writing
    /// an index through one copy shows in the other while Add or RemoveLastVertex on one copy does
    /// not change the other's count.
    /// </summary>
    [Serializable]
    [XmlType( TypeName = "F" )]
    public struct WeshFace : IEquatable<WeshFace>, IValidable
    {
        /// <summary>
        /// Number of indices in use; only _vertices[0.._size-1] mean anything.
        /// </summary>
        private int _size;
        /// <summary>
        /// Backing store whose length is the capacity; null only in the default face.
        /// </summary>
        private int[] _vertices;

        public WeshFace( int edNgactoCount )
            : this( edNgactoCount, false )
        {
        }

        /// <summary>
        /// With fill the face starts with edNgactoCount zero indices; without it the face is empty
        /// with that much room reserved for Add.
        /// </summary>
        public WeshFace( int edNgactoCount, bool fill )
        {
            if (edNgactoCount < 0)
                throw new ArgumentOutOfRangeException( "Too few faces" );

            _vertices = new int[edNgactoCount];

            if (fill)
            {
                _size = edNgactoCount;
            }
            else
            {
                _size = 0;
            }
        }

        public WeshFace( int v1, int v2, int v3 )
        {
            _vertices = new int[] { v1, v2, v3 };
            _size = 3;
        }

        public WeshFace( int v1, int v2, int v3, int v4 )
        {
            _vertices = new int[] { v1, v2, v3, v4 };
            _size = 4;
        }

        public WeshFace( List<int> vertexIndices )
        {
            _vertices = vertexIndices.ToArray();
            _size = _vertices.Length;
        }

        /// <summary>
        /// Copies the argument, so the caller's array is not shared. One int binds to the count
        /// constructor and three or four ints bind to the fixed overloads, so this overload is
        /// reached for other counts or an explicit array.
        /// </summary>
        public WeshFace( params int[] vertexIndices )
        {
            _vertices = new int[vertexIndices.Length];
            Array.Copy( vertexIndices, _vertices, vertexIndices.Length );

            _size = _vertices.Length;
        }

        /// <summary>
        /// Takes the array as is without copying, and count_ may be less than its length;
        /// FromEnumerable and ReversedSameHead hand over arrays they no longer touch.
        /// </summary>
        internal WeshFace( int[] private_vertices_, int count_ )
        {
            _vertices = private_vertices_;
            _size = count_;
        }

        /// <summary>
        /// Clone.
        /// </summary>
        public WeshFace( WeshFace other )
        {
            // Copies only the used part, so the clone's capacity equals its count and it shares
            // nothing with other.
            _vertices = new int[other._size];
            Array.Copy( other._vertices, 0, _vertices, 0, other._size );
            _size = _vertices.Length;
        }

        public WeshFace( WeshFace other, int delta )
            : this( other, delta, false )
        {
        }

        /// <summary>
        /// Offsets every index by delta, optionally in reverse order; for example {0, 1, 2} with
        /// delta 10 and reverse gives {12, 11, 10}. The array is presized, so Add never grows it
        /// here.
        /// </summary>
        public WeshFace( WeshFace other, int delta, bool reverse )
        {
            _vertices = new int[other.EdgesVerticesCount];
            _size = 0;
            if (reverse)
            {
                for (int i = other.EdgesVerticesCount - 1; i > -1; i--)
                {
                    Add( other[i] + delta );
                }
            }
            else
            {
                for (int i = 0; i < other.EdgesVerticesCount; i++)
                {
                    Add( other[i] + delta );
                }
            }
        }

        public WeshFace( List<int> list_, bool reverse_ )
        {
            _vertices = new int[list_.Count];

            for (int i = 0; i < list_.Count; i++)
            {
                _vertices[i] = list_[i];
            }
            _size = _vertices.Length;
            if (reverse_)
            {
                this.Reverse();
            }
        }

        internal WeshFace( TopologyFace weshFace_, IWeshTopology t_ )
        {
            _size = weshFace_.EdgeRevLength;
            _vertices = new int[_size];
            // Each position's index comes from the topology face, read in order for EdgeRevLength
            // positions.
            for (int i = 0; i < _vertices.Length; i++)
            {
                _vertices[i] = weshFace_.GetEdgeIndex( i, t_ );
            }
        }

        #region Object overrides, comparision.

        public override bool Equals( object obj )
        {
            return obj is WeshFace && Equals( (WeshFace)obj );
        }

        public static bool operator !=(WeshFace wf1_, WeshFace wf2_)
        {
            return !wf1_.Equals(wf2_);
        }

        public static bool operator ==(WeshFace wf1_, WeshFace wf2_)
        {
            return wf1_.Equals(wf2_);
        }

        public bool Equals( WeshFace other )
        {
            // A default face is never equal to anything, itself included.
            if (_vertices == null || other._vertices == null)
            {
                return false;
            }
            // Empty faces are never equal either. Only the used indices are compared, in order, so
            // {1, 2, 3} and its rotation {2, 3, 1} differ.
            if (this.EdgesVerticesCount == 0 || this.EdgesVerticesCount != other.EdgesVerticesCount)
            {
                return false;
            }
            for (int i = 0; i < this.EdgesVerticesCount; i++)
            {
                if (other._vertices[i] != _vertices[i])
                {
                    return false;
                }
            }
            return true;
        }
        public static bool DeepValidate( WeshFace wf_ )
        {
            if (!wf_.IsValid)
            {
                return false;
            }
            // Sorts a clone so the caller's order is kept; any index that repeats then sits next
            // to itself, e.g. {1, 4, 1} sorts to {1, 1, 4} and fails.
            WeshFace sorted_ = new WeshFace( wf_ );
            int[] a_ = sorted_._vertices;
            Array.Sort( a_ );
            for (int i = 1; i < a_.Length; i++)
            {
                if (a_[i - 1] == a_[i])
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash_ = 0;
            for (int i = 0; i < _size; i++)
            {
                // Each index is rotated by its position modulo 8 before XOR, so order matters as
                // it does in Equals and equal faces hash alike.
                hash_ ^= BitOperations.RotateRight( _vertices[i], i % 8 );
            }
            return hash_;
        }

        internal bool IsLastVertexLess
        {
            get
            {
                // Needs at least two indices; Canonicalize checks for more than two before reading
                // it.
                return _vertices[_size - 1] < _vertices[1];
            }
        }

        /// <summary>
        /// Rotates the face in place so its smallest index comes first; with allowReverse, also
        /// walks it the other way when the last index is less than the second, so equal faces of
        /// either orientation read the same. Returns true when the face was reversed.
        /// </summary>
        internal bool Canonicalize( bool allowReverse )
        {
            // Finds the position of the smallest index.
            int first = 0;
            for (int i = 1; i < _size; i++)
            {
                if (_vertices[i] < _vertices[first])
                {
                    first = i;
                }
            }
            if (first != 0)
            {
                int[] rotated_ = new int[_size];
                for (int i = 0; i < _size; i++)
                {
                    rotated_[i] = _vertices[( i + first ) % _size];
                }
                Array.Copy( rotated_, _vertices, _size );
            }
            // Example: {5, 2, 7, 3} rotates to {2, 7, 3, 5}; since 5 < 7 the tail is reversed to
            // {2, 5, 3, 7} and true is returned.
            if (allowReverse && _size > 2 && IsLastVertexLess)
            {
                Array.Reverse( _vertices, 1, _size - 1 );
                return true;
            }
            return false;
        }

        #endregion
        public static WeshFace FromEnumerable<T>( T indices_ )
            where T : IEnumerable<int>
        {
            // A collection reports its count, so the array is allocated once at the exact size;
            // any other sequence starts with room for four and grows through Add.
            ICollection list_ = indices_ as ICollection;
            if (list_ != null)
            {
                int[] array_ = new int[list_.Count];
                int j_ = 0;
                foreach (int i_ in indices_)
                {
                    array_[j_++] = i_;
                }
                return new WeshFace( array_, j_ );
            }
            WeshFace face_ = new WeshFace( 4 );
            foreach (int i_ in indices_)
            {
                face_.Add( i_ );
            }
            return face_;
        }

        /// <summary>
        /// Enumerates the faces made of combinations of this face's vertices,
        /// from one vertex fewer down to triangles. The same face instance is reused for each result.
        /// </summary>
        internal IEnumerable<WeshFace> SubFaces()
        {
            for (int subSize_ = this._size - 1; subSize_ >= 3; subSize_--)
            {
                // One face per size is reused, and its array is overwritten at each step, so a
                // caller that keeps a result must copy it with the clone constructor before moving
                // on.
                WeshFace wf_ = new WeshFace( subSize_, true );
                int[] fvs1_ = wf_._vertices;
                CombinationGenerator combinations_ = new CombinationGenerator( subSize_, this._size );
                int[] aind_ = combinations_.Indices;

                while (combinations_.HasNext)
                {
                    combinations_.Advance();
                    for (int i = 0; i < wf_._size; i++)
                    {
                        // The generator's current positions pick which of this face's indices fill
                        // the subface.
                        fvs1_[i] = this._vertices[aind_[i]];
                    }
                    yield return wf_;
                }
            }
        }

        public static bool IsDefault( WeshFace wf_ )
        {
            return wf_._vertices == null && wf_._size == 0;
        }


        /// <summary>
        /// Reutrns a list [0, vcount_-1], with implied vertices.
        /// </summary>
        /// <param name="vcount_"></param>
        public static WeshFace NewAsList( int vcount_ )
        {
            return new WeshFace( NumberUtil.FillNewIntegerArray( vcount_ ) );
        }

        public static bool Validate( WeshFace wf_ )
        {
            return wf_.IsValid;
        }

        public static WeshFace Invalid
        {
            // The default face has a null array and zero count, which IsDefault recognises and
            // IsValid rejects.
            get { return default( WeshFace ); }
        }

        public void Add( int v )
        {
            // Lets a default face grow; the shared empty array has length zero, so the capacity
            // check below always replaces it before the write.
            if (_vertices == null)
            {
                _vertices = _empty;
            }
            if (_size == _vertices.Length)
            {
                this.EnsureCapacity( _size + 1 );
            }
            _vertices[_size++] = v;
        }
        [XmlIgnore]
        public int EdgesVerticesCount
        {
            get { return _size; }
            set
            {
                _size = value;
            }
        }

        public int FirstVertexIndex
        {
            get { return _vertices[0]; }
        }

        public T GetVertexAvarage<T>( IReadOnlyWesh<T> wesh )
            where T : struct, ICalculable<T>, IPrecisionEquatable<T>
        {
            // Sums the vertices and then scales by one over the count; a face with no indices
            // returns new T().
            T a_ = new T();
            for (int i = 0; i < _size; i++)
            {
                a_.Add( wesh.VertexAt( this[i] ) );
            }

            if (_size > 0)
            {
                a_.Multiply( 1d / _size );
            }
            return a_;
        }

        #region vertices indices query.

        public bool IsValid
        {
            get
            {
                // Valid means at least three indices, a backing array large enough, and no
                // negative index; repeated indices are only caught by DeepValidate.
                if (_vertices == null || _size < 3 || _vertices.Length < _size)
                {
                    return false;
                }
                for (int i = 0; i < _size; i++)
                {
                    if (_vertices[i] < 0)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public int LastVertexIndex
        {
            get { return _vertices[_size - 1]; }
        }

        /// <summary>
        /// Representation of the vertices.
        /// </summary>
        [XmlText]
        public string Representation
        {
            get
            {
                if (_vertices != null && _vertices.Length > 0 && _size > 0)
                {
                    StringBuilder sb_ = new StringBuilder( _vertices[0].ToString() );
                    for (int i = 1; i < _size; i++)
                    {
                        sb_.Append( " " ).Append( _vertices[i].ToString() );
                    }
                    return sb_.ToString();
                }
                return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty( value ))
                {
                    // Tokens are split on the point type's separators and parsed as integers;
                    // int.Parse throws on a token that is not an integer. Capacity becomes the
                    // exact count.
                    string[] fies_ = value.Split( Wb3fPoint.Splitters, StringSplitOptions.RemoveEmptyEntries );
                    _vertices = new int[fies_.Length];

                    for (int i = 0; i < _vertices.Length; i++)
                    {
                        _vertices[i] = int.Parse( fies_[i], NumberStyles.Integer );
                    }
                    _size = fies_.Length;
                }
                else
                {
                    _vertices = _empty;
                    _size = 0;
                }
            }
        }


        [XmlElement( ElementName="T" )]
        [XmlIgnore]
        public WeshFaceType Type
        {
            get { return WeshFaceType.Disc; }
            set { }
        }



        [XmlIgnore]
        public int[] VertexIndices
        {
            get
            {
                int[] ret_ = new int[_size];
                Array.Copy( _vertices, ret_, _size );

                return ret_;
            }
            set
            {
                // Adopts the given array without copying; null gives an empty face.
                _vertices = value ?? _empty;
                _size = _vertices.Length;
            }
        }

        public int RemoveLastVertex()
        {
            if (_size == 0)
            {
                throw new InvalidOperationException( "Cannot remove from empty" );
            }

            // Only the count shrinks; the array and its capacity stay.
            return _vertices[--_size];
        }

        public void Reverse()
        {
            Array.Reverse( _vertices, 0, _size );
        }

        /// <summary>
        /// Returns a reversed face that keeps the same first vertex.
        /// </summary>
        public WeshFace ReversedSameHead()
        {
            int[] rev_ = new int[_size];
            if (rev_.Length > 0)
            {
                rev_[0] = _vertices[0];
            }
            // Swaps from both ends inward past the head, e.g. {a, b, c, d} gives {a, d, c, b}.
            for (int i = 1, j = _size - 1; i <= j; i++, j--)
            {
                rev_[j] = _vertices[i];
                rev_[i] = _vertices[j];
            }
            return new WeshFace( rev_, _size );
        }

        public WeshFace Reversed()
        {
            WeshFace rev_ = new WeshFace( this );
            rev_.Reverse();
            return rev_;
        }

        public void SetVertexAtAllCosts( int index_, int value_ )
        {
            if (_vertices == null)
            {
                // When the array has to be made or grown, every new slot before index_ is set to
                // -1, so the face stays invalid until those holes are filled.
                _vertices = new int[Math.Max( index_ + 1, 4 )];
                NumberUtil.FillArray( _vertices, -1 );
            }
            else if (_vertices.Length <= index_)
            {
                int[] newv_ = new int[Math.Max( index_ + 1, 6 )];
                Array.Copy( _vertices, newv_, _vertices.Length );
                for (int i = _vertices.Length; i < index_; i++)
                {
                    newv_[i] = -1;
                }
                _vertices = newv_;
            }
            // Slots between the old count and index_ may hold stale values from earlier removals,
            // so they are reset to -1 too. Example: count 2, capacity 4, index_ 5 gives length 6,
            // positions 2 to 4 become -1 and the count becomes 6.
            for (int i = _size; i < index_; i++)
            {
                _vertices[i] = -1;
            }
            _vertices[index_] = value_;

            _size = Math.Max( _size, index_ + 1 );
        }

        public double SumOfAngles<T>( IReadOnlyVertex3fAggregate<T> ag_, T avg_, float epsilon_ )
        where T : ICalculable<T>, IPrecisionEquatable<T>
        {
            double stot_ = 0;
            for (int i = 0; i < EdgesVerticesCount; i++)
            {
                T v1_ = VertexAt<T>( i, ag_ );
                v1_.Subtract( avg_ );


                T v2_ = VertexAt<T>( ( i + 1 ) % EdgesVerticesCount, ag_ );
                v2_.Subtract( avg_ );

                double l1_ = v1_.Length;
                double l2_ = v2_.Length;
                // Each angle is measured at avg_ between one vertex and the next, wrapping from
                // the last to the first. When a vertex lies within epsilon_ of the centre the
                // result is 2π straight away; a convex face whose centre is inside also sums to
                // 2π.
                if (l1_ * l2_ > epsilon_)
                {
                    double cs_ = v1_.DotProductTo( v2_ ) / ( l1_ * l2_ );
                    stot_ += Math.Acos( cs_ );
                }
                else
                {
                    return 2d * Math.PI;
                }
            }
            return stot_;
        }

        public override string ToString()
        {
            if (_vertices != null && EdgesVerticesCount > 0)
            {
                StringBuilder sb_ = new StringBuilder( 18 );
                sb_.Append( "Face {" + _vertices[0] );
                for (int i = 1; i < this.EdgesVerticesCount; i++)
                {
                    sb_.Append( "; " + _vertices[i] );
                }
                sb_.Append( "}" );
                return sb_.ToString();
            }
            return "(Empty face)";
        }

        /// <summary>
        /// Doesn't hide the data away from you.
        /// </summary>
        public int[] UncoverPrivateArray()
        {
            // Trims the array to the count and returns it; writes to that array change this face,
            // and copies that share it, directly.
            Array.Resize( ref _vertices, _size );
            return _vertices;
        }

        public T VertexAt<T>( int index_, IReadOnlyVertex3fAggregate<T> ag_ )
            where T : IPrecisionEquatable<T>, ICalculable<T>
        {
            return ag_.VertexAt( _vertices[index_] );
        }

        public int VertexIndexAt( int edge_ )
        {
            return _vertices[edge_];
        }

        public int this[int index_]
        {
            get { return this.VertexIndexAt( index_ ); }
            set
            {
                // Writing is limited to the positions in use; use Add or SetVertexAtAllCosts to
                // extend the face.
                if (index_ >= _size)
                {
                    throw new ArgumentOutOfRangeException( "Index is too high." );
                }
                _vertices[index_] = value;
            }
        }

        public IEnumerable<T> Vertices<T>( IReadOnlyWesh<T> wesh )
            where T : struct, ICalculable<T>, IPrecisionEquatable<T>
        {
            int[] a_ = this._vertices;
            for (int i = 0; i < _size; i++)
            {
                int idx_ = a_[i];
                yield return wesh.VertexAt( idx_ );
            }
        }

        #endregion

        #region Non public members.

        private void EnsureCapacity( int value )
        {
            if (_vertices.Length < value)
            {
                // Capacity doubles, starting at four from an empty array, but never falls short of
                // the requested size.
                int newLength = ( _vertices.Length == 0 ? 4 : _vertices.Length * 2 );
                if (newLength < value)
                {
                    newLength = value;
                }
                this.SetCapacity( newLength );
            }
        }

        private void SetCapacity( int capacity )
        {
            if (capacity != _vertices.Length)
            {
                // Never drops indices in use; a zero capacity switches to the shared empty array.
                if (capacity < _size)
                    throw new ArgumentOutOfRangeException( "Resizing into less" );
                if (capacity > 0)
                {
                    int[] dst_ = new int[capacity];
                    if (_size > 0)
                    {
                        Array.Copy( _vertices, 0, dst_, 0, _size );
                    }
                    _vertices = dst_;
                }
                else
                {
                    _vertices = _empty;
                }
            }
        }
        #endregion

        /// <summary>
        /// Shared zero-length array, which no write can ever reach.
        /// </summary>
        private static int[] _empty = new int[0];
    }
}

/*
 * Keeps a 3D axis-aligned bounding box as a pair of corner points, where min should not exceed max
 * on any axis. A box is built by starting from the inverted InfiniteVoid and widening it with
 * Union, one point or box at a time, while Intersect shrinks it. Box is a mutable struct, so Union
 * and Intersect change only the variable they are called on. IsValid reports whether the corners
 * are in order, and Middle depends on that check.
 */
namespace Weaverbird.Geometry.IPoints
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Weaverbird.Numbers;

    /// <summary>
    /// A three dimensional box
    /// </summary>
    public struct Box : IPrecisionEquatable<Box>, IPrecisionEquatable
    {
        /// <summary>
        /// Spans from NegativeInfinity to PositiveInfinity, so intersecting it with another box
        /// yields that box's bounds.
        /// </summary>
        public static readonly Box Everything = new Box(Wb3fPoint.NegativeInfinity, Wb3fPoint.PositiveInfinity);
        /// <summary>
        /// Inverted, with min at PositiveInfinity and max at NegativeInfinity, so the first Union
        /// copies the added point into both corners. Because the field is readonly, Union must be
        /// called on a local copy, as CreateFromPoints does.
        /// </summary>
        public static readonly Box InfiniteVoid = new Box(Wb3fPoint.PositiveInfinity, Wb3fPoint.NegativeInfinity);
        private Wb3fPoint _min;
        private Wb3fPoint _max;

        public Box(Wb3fPoint point)
        {
            this._min = point;
            this._max = point;
        }
        public Box(Wb3fPoint min, Wb3fPoint max)
        {
            this._min = min;
            this._max = max;
        }

        public static Box CreateFromPoints(IEnumerable<Wb3fPoint> pts)
        {
            if (pts == null)
            {
                throw new ArgumentNullException("pts");
            }
            // An empty input returns InfiniteVoid unchanged, which IsValid rejects.
            Box newBox = InfiniteVoid;
            foreach (Wb3fPoint item in pts)
            {
                newBox.Union(item);
            }
            return newBox;
        }
        public static Box CreateFromPoints<T>(T aggregate) where T : IReadOnlyVertex3fAggregate<Wb3fPoint>
        {
            if (aggregate == null)
            {
                throw new ArgumentNullException("aggregate");
            }
            Box newBox = InfiniteVoid;
            for (int i = 0; i < aggregate.VertexLength; i++)
            {
                newBox.Union(aggregate.VertexAt(i));
            }
            return newBox;
        }

        #region IEquatable Implementation
        public bool Equals(Box other, IPrecision precision)
        {
            // Both corners must match within the given precision; Equals(object) below uses zero
            // tolerance.
            return (this._min.Equals(other._min, precision) && this._max.Equals(other._max, precision));
        }

        public bool Equals(object other, IPrecision precision)
        {
            return ((other is Box) && this.Equals((Box)other, precision));

        }
        public override bool Equals(object other)
        {
            return Equals(other, Precision.ZeroToleranceInstance);
        }
        #endregion

        /// <summary>
        /// Max minus min gives the edge lengths per axis; on an inverted box the components come
        /// out negative.
        /// </summary>
        public Wb3fPoint Diagonal
        {
            get
            {
                return (this._max - this._min);
            }
        }

        public override int GetHashCode()
        {
            // Rotating the max hash by 16 bits keeps the two corner hashes from cancelling to zero
            // when they are equal, as for a single-point box.
            return this._min.GetHashCode() ^ BitOperations.RotateLeft(this._max.GetHashCode(), 0x10);
        }

        /// <summary>
        /// Per axis, raises min to the larger minimum and lowers max to the smaller maximum. On X,
        /// [0,5] with [3,8] gives [3,5], while disjoint [0,2] with [3,8] gives min 3 and max 2,
        /// which IsValid then reports as false.
        /// </summary>
        public void Intersect(Box other)
        {
            if (this._min.X < other._min.X) this._min.X = other._min.X;
            if (this._min.Y < other._min.Y) this._min.Y = other._min.Y;
            if (this._min.Z < other._min.Z) this._min.Z = other._min.Z;
            if (this._max.X > other._max.X) this._max.X = other._max.X;
            if (this._max.Y > other._max.Y) this._max.Y = other._max.Y;
            if (this._max.Z > other._max.Z) this._max.Z = other._max.Z;
        }

        public bool IsValid
        {
            get
            {
                // Equality is allowed, so a box around a single point counts as valid.
                return (this._min.IsValid && this._max.IsValid && ((this._min.X <= this._max.X) && (this._min.Y <= this._max.Y)) && (this._min.Z <= this._max.Z));
            }
        }
        /// <summary>
        /// The minimum bounding point (Corner of a cube)
        /// </summary>
        public Wb3fPoint Min
        {
            get
            {
                return this._min;
            }
            set
            {
                this._min = value;
            }
        }
        /// <summary>
        /// The maximum bounding point (Corner of a cube)
        /// </summary>
        public Wb3fPoint Max
        {
            get
            {
                return this._max;
            }
            set
            {
                this._max = value;
            }
        }


        /// <summary>
        /// The middle of point of the two corners
        /// </summary>
        public Wb3fPoint Middle
        {
            get
            {
                // Invalid boxes, including an empty one from CreateFromPoints, report Origin
                // instead of averaging inverted corners.
                if (!this.IsValid)
                    return Wb3fPoint.Origin;

                return Wb3fPoint.Avarage(this._min, this._max);
            }
        }

        public override string ToString()
        {
            return string.Format("Min: {0}; Max: {1}", this._min.ToString(), this._max.ToString());
        }

        /// <summary>
        /// Keeps the smaller minimum and the larger maximum on each axis, so uniting with
        /// InfiniteVoid changes nothing.
        /// </summary>
        public void Union(Box other)
        {
            if (other._min.X < this._min.X) this._min.X = other._min.X;
            if (other._min.Y < this._min.Y) this._min.Y = other._min.Y;
            if (other._min.Z < this._min.Z) this._min.Z = other._min.Z;
            if (other._max.X > this._max.X) this._max.X = other._max.X;
            if (other._max.Y > this._max.Y) this._max.Y = other._max.Y;
            if (other._max.Z > this._max.Z) this._max.Z = other._max.Z;
        }

        /// <summary>
        /// The min and max tests are separate ifs, so the first point sets both corners. Uniting
        /// (1,2,3) into InfiniteVoid gives min and max (1,2,3), and then (0,5,3) widens the box to
        /// min (0,2,3) and max (1,5,3).
        /// </summary>
        public void Union(Wb3fPoint point)
        {
            if (point.X < this._min.X) this._min.X = point.X;
            if (point.Y < this._min.Y) this._min.Y = point.Y;
            if (point.Z < this._min.Z) this._min.Z = point.Z;
            if (point.X > this._max.X) this._max.X = point.X;
            if (point.Y > this._max.Y) this._max.Y = point.Y;
            if (point.Z > this._max.Z) this._max.Z = point.Z;
        }
    }
}

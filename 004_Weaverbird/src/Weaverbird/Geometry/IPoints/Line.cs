namespace Weaverbird.Geometry.IPoints
{
    using System;
    using System.Xml.Serialization;
    using Weaverbird.Numbers;

    /// <summary>
    /// Represents a line piece with a start and an end point
    /// </summary>
    [SerializableAttribute(), XmlType(TypeName = "L")]
    public struct Line : IEquatable<Line>
    {

        /// <summary>
        /// Creates a new line
        /// </summary>
        /// <param name="startX">The x coordinate of this lines start point</param>
        /// <param name="startY">The y coordinate of this lines start point</param>
        /// <param name="startZ">The z coordinate of this lines start point</param>
        /// <param name="endX">The x coordinate of this lines end point</param>
        /// <param name="endY">The y coordinate of this lines end point</param>
        /// <param name="endZ">The z coordinate of this lines end point</param>
        public Line(Double startX, Double startY, Double startZ, Double endX, Double endY, Double endZ): this(new Wb3dPoint(startX, startY, startZ), new Wb3dPoint(endX, endY, endZ))
        {
        }
        /// <summary>
        /// Creates a new line
        /// </summary>
        /// <param name="start">The first point of this line</param>
        /// <param name="end">The last point of this line</param>
        public Line(Wb3dPoint start, Wb3dPoint end)
        {
            this._start = start;
            this._end = end;
        }

        private Wb3dPoint _start;
        /// <summary>
        /// The start point of this line
        /// </summary>
        public Wb3dPoint Start
        {
            get
            {
                return this._start;
            }
            set
            {
                this._start = value;
            }
        }
        /// <summary>
        /// The middle point of this line
        /// </summary>
        public Wb3dPoint Middle
        {
            get
            {
                return Wb3dPoint.Avarage(this._start, this._end);
            }
        }

        private Wb3dPoint _end;
        /// <summary>
        /// The end point of this line
        /// </summary>
        public Wb3dPoint End
        {
            get
            {
                return this._end;
            }
            set
            {
                this._end = value;
            }
        }

        /// <summary>
        /// The direction of the line, eg, a vector pointing from start to end.
        /// <para>
        /// <b>The length of this vector is equal to the distance of this line</b>
        /// </para>
        /// </summary>
       [XmlIgnore()]
        public Wb3dPoint Direction
        {
            // Gives end minus start, so the vector length equals the segment length.
            get
            {
                return this._end - this._start;
            }
            // Moves End and keeps Start fixed. For example, start (1,0,0) with value (0,2,0) gives
            // end (1,2,0).
            set
            {
                this._end = this._start + value;
            }
        }

        public Boolean IsValid
        {
            // Does not reject a zero-length line. ClosestPointTo reports that case through its
            // return value.
            get
            {
                return (this.Start.IsValid && this.End.IsValid);
            }
        }

        /// <summary>
        /// Determines the closest line interpolated point to <paramref name="targetPoint">a 3D point</paramref>
        /// </summary>
        /// <param name="targetPoint">The target point</param>
        /// <param name="position">A value between 0 and 1, determining where the point is located on the line. 1 is equal to this.PointAt(1)</param>
        /// <returns>A value indicating whether this line is valid or not</returns>
        public Boolean ClosestPointTo(Wb3dPoint targetPoint,out Double position)
        {
            // Position is 0 at Start and 1 at End, and is not bounded. Points past either end give
            // values below 0 or above 1.
            Boolean valid = false;
            Wb3dPoint direction=this.Direction;
            Double denominator = direction.SquaredLength;
            // A zero-length line (start equals end) has no direction. Position becomes 0 and the
            // call returns false.
            if(denominator>0)
            {
                //Line is valid:
                if(targetPoint.DistanceToSquaredP(this._start)<=targetPoint.DistanceToSquaredP(this._end))
                {
                    //point is near start
                    position = Wb3dPoint.DotProduct(targetPoint-this._start,direction)/denominator;
                }
                else
                {
                    //point is near end
                    position = (1 + Wb3dPoint.DotProduct(targetPoint-this._end,direction) / denominator);
                }
                valid = true;
            }
            else
            {
                position = 0;
            }
            return valid;
        }
        /// <summary>
        /// Determines the closest line interpolated point to <paramref name="targetPoint">a 3D point</paramref>
        /// </summary>
        /// <param name="targetPoint">The target point</param>
        public Wb3dPoint ClosestPointTo(Wb3dPoint targetPoint)
        {
            Double position;
            // The validity result is dropped. For a zero-length line, position 0 returns Start.
            this.ClosestPointTo(targetPoint, out position);
            return this.PointAt(position);
        }
        /// <summary>
        /// Determines the closest line interpolated point to <paramref name="targetPoint">a 3D point</paramref>.
        /// <para>
        /// Restricts the result on the lines geometry (so that it cannot be outside of the lines geometry.
        /// </para>
        /// </summary>
        /// <param name="targetPoint">The target point</param>
        public Wb3dPoint ClosestPointToRestricted(Wb3dPoint targetPoint)
        {
            Double position;
            this.ClosestPointTo(targetPoint, out position);
            // Clamping to [0,1] keeps the result on the segment. For example, 1.5 becomes 1, which
            // gives End.
            position = NumberUtil.Clamp(position, 0, 1);
            return this.PointAt(position);
        }
        /// <summary>
        /// Gets the linear distance from a given test point<paramref name="targetPoint"/> to the closest point on this line.
        /// </summary>
        /// <param name="targetPoint">The test point from which the result will be computed</param>
        public Double DistanceTo(Wb3dPoint targetPoint)
        {
            // Measures to the unbounded line through Start and End, not to the segment.
            return targetPoint.DistanceTo(this.ClosestPointTo(targetPoint));
        }
        /// <summary>
        /// Gets the linear distance from a given test point<paramref name="targetPoint"/> to the closest point on this line.
        /// <para>
        /// Restricts the result on the lines geometry (so that it cannot be outside of the lines geometry.
        /// </para>
        /// </summary>
        /// <param name="targetPoint">The test point from which the result will be computed</param>
        public Double DistanceToRestricted(Wb3dPoint targetPoint)
        {
            return targetPoint.DistanceTo(this.ClosestPointToRestricted(targetPoint));
        }

        #region IEquatable<Line> Members

        #region IEquatable Members

        public override Boolean Equals(Object other)
        {
            // Zero tolerance. Equals(Line) instead calls the points' own Equals without a
            // precision argument.
            return Equals(other, Precision.ZeroToleranceInstance);
        }

        public Boolean Equals(Line other)
        {
            return this._start.Equals(other._start)
                && this._end.Equals(other._end);
        }

        #region IEquatable<Line> Members

        public Boolean Equals(Object other, IPrecision precision)
        {
            return other is Line && this.Equals((Line)other, precision);
        }

        public Boolean Equals(Line other, IPrecision precision)
        {
            return this._start.Equals(other._start, precision)
                && this._end.Equals(other._end, precision);
        }

        #endregion

        #endregion
        public override Int32 GetHashCode()
        {
            // Rotating and complementing the end hash makes start/end order matter. Precision is
            // ignored, so lines equal within a tolerance may hash differently.
            return this._start.GetHashCode() ^ (~BitOperations.RotateRight(this._end.GetHashCode(), 0x10));
        }

        #endregion

        /// <summary>
        /// Gets the interpolated point on this line for the <paramref name="position"/> value between 0.0 and 1.0
        /// </summary>
        /// <param name="position">The interpolation value on this line</param>
        public Wb3dPoint PointAt(Double position)
        {
            // Position outside [0,1] extrapolates past Start or End.
            var a = (1 - position);
            // On an axis where start and end share a coordinate, that value is returned exactly.
            // This avoids (1-t)*a + t*a drifting in the last bit, so axis-aligned lines stay on
            // their axis.
            return new Wb3dPoint(this._start.X == this._end.X ? this._start.X : a * this._start.X + position * this._end.X,
            this._start.Y == this._end.Y ? this._start.Y : a * this._start.Y + position * this._end.Y,
            this._start.Z == this._end.Z ? this._start.Z : a * this._start.Z + position * this._end.Z);
        }
    }
}

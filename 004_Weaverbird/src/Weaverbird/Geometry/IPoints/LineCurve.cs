namespace Weaverbird.Geometry.IPoints
{
    using System;
    using System.Xml.Serialization;
    using Weaverbird.Numbers;
    using Weaverbird.Storage;
    using Weaverbird.Geometry.IPoints;

    /// <summary>
    /// Represents a line
    /// </summary>
    [SerializableAttribute(), XmlType(TypeName = "LC")]
    public class LineCurve : IReadOnlyVertex3fAggregate<Wb3dPoint>, IVertex3fAggregate<Wb3dPoint>, IGeometry, ICurve, ILineCurve, IPrecisionEquatable, IValidable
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
        public LineCurve(Double startX, Double startY, Double startZ, Double endX, Double endY, Double endZ)
            : this(new Wb3dPoint(startX, startY, startZ), new Wb3dPoint(endX, endY, endZ))
        {
        }
        /// <summary>
        /// Creates a new line
        /// </summary>
        /// <param name="line">The base line</param>
        public LineCurve(Line line)
        {
            // Line is a struct and is stored by value. Later changes to the caller's Line do not
            // reach this curve.
            this.Line = line;
        }
        /// <summary>
        /// Creates a new line
        /// </summary>
        /// <param name="start">The first point of this line</param>
        /// <param name="end">The last point of this line</param>
        public LineCurve(Wb3dPoint start, Wb3dPoint end)
        {
            this.Line = new Line(start, end);
        }
        /// <summary>
        /// For XML serialization. Leaves _line at its default, so both points start as
        /// default(Wb3dPoint).
        /// </summary>
        internal LineCurve()
        {
        }

        private Line _line;
        /// <summary>
        /// The datastore line
        /// </summary>
        [XmlIgnore()]
        public Line Line
        {
            get
            {
                return this._line;
            }
            set
            {
                this._line = value;
            }
        }
        /// <summary>
        /// The length of this line, eg, the distance between Start and End.
        /// </summary>
        [XmlIgnore()]
        public Double Length
        {
            get {
                return this.Start.DistanceTo(this.End);
            }
            set {
                Double length = this.Length;
                if (length != 0)
                    this._line.End = this._line.Start + this._line.Direction * (value / length);
            }
        }

        /// <summary>
        /// The start point of this line
        /// </summary>
        [XmlElement(Order = 0, ElementName = "Start")]
        public Wb3dPoint Start
        {
            get
            {
                return this.Line.Start;
            }
            set
            {
                // Line is a struct and the property returns a copy. The setter must copy, modify
                // and write back; assigning this.Line.Start directly does not compile.
                var line = this.Line;
                line.Start = value;
                this.Line = line;
            }
        }
        /// <summary>
        /// The end point of this line
        /// </summary>
        [XmlElement(ElementName = "End", Order = 1)]
        public Wb3dPoint End
        {
            get
            {
                return this.Line.End;
            }
            set
            {
                var line = this.Line;
                line.End = value;
                this.Line = line;
            }
        }

        public Boolean IsValid
        {
            get
            {
                return (this.Start.IsValid && this.End.IsValid);
            }
        }

        #region IEquatable<LineCurve> Members

        #region IEquatable Members

        public Boolean Equals(Object other, IPrecision precision)
        {
            // "as" yields null for anything that is not a LineCurve, and the overload below treats
            // null as not equal.
            return this.Equals(other as LineCurve, precision);
        }
        public Boolean Equals(LineCurve other, IPrecision precision)
        {
            if(other==null)
                return false;

            return (this.Start.Equals(other.Start, precision)
                    && this.End.Equals(other.End, precision));
        }
  
        public override Boolean Equals(Object other)
        {
            // Zero tolerance.
            return Equals(other, Precision.ZeroToleranceInstance);
        }

        #endregion

        public override Int32 GetHashCode()
        {
            // Symmetric in Start and End, so a reversed line hashes the same while Equals still
            // tells them apart. Precision is ignored.
            return this.Start.GetHashCode() ^ (this.End.GetHashCode()^Int32.MinValue);
        }

        #endregion

        #region ISerializable implementation
        public void SendToDocument(IDocument document)
        {
            if (document == null)
            {
                // A null document throws before anything is added.
                throw new ArgumentNullException("document");
            }
            document.Add(this);
        }




        #endregion

        public override System.String ToString()
        {
            return ($"Line from: {this.Start.ToString()} to {this.End.ToString()}");
        }

        /// <summary>
        /// Index 0 is Start and 1 is End, matching VertexLength 2. Any other index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SetVertex(Int32 index, Wb3dPoint point) { switch (index) { case 0: this._line.Start = point; break; case 1: this._line.End = point; break; default: throw new ArgumentOutOfRangeException("index"); } }

        /// <summary>
        /// True only for an exact zero length; no tolerance is applied.
        /// </summary>
        public System.Nullable<System.Boolean> IsWelded { get { return (this.Length == 0); } }
        public Int32 VertexLength { get { return 2; } }

        public Wb3dPoint VertexAt(Int32 index) { switch (index) { case 0: return this._line.Start; case 1: return this._line.End; default: throw new ArgumentOutOfRangeException("index"); } }
    }
}

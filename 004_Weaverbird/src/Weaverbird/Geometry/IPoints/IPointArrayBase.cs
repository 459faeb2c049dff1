namespace Weaverbird.Geometry.IPoints
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// VertexLength is settable, so implementations may resize through it. XmlIgnore keeps the
    /// count itself out of the XML.
    /// </summary>
    [Serializable()]
    public abstract class IPointArrayBase<T>
    {
        /// <summary>
        /// CALM DOWN - This is an abstract class<p>You should not derive this class, but IPointArray!</p>
        /// </summary>
        protected IPointArrayBase()
        {
        }
        /// <summary>
        /// Returns the number of coordinates that are stored in this aggregate
        /// </summary>
        [XmlIgnore()]
        public abstract Int32 VertexLength { get; set; }

        public abstract T this[Int32 index] { get; set; }
    }
}

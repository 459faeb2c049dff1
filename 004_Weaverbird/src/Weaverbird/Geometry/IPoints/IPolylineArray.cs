namespace Weaverbird.Geometry.IPoints
{
    using System;

    /// <summary>
    /// The indexer works in WbPolyline3fClosed whatever T is. Content exposes the stored items as
    /// T.
    /// </summary>
    public abstract class IPolylineArray<T>
    {
        public IPolylineArray()
        {
        }

        public abstract WbPolyline3fClosed this[Int32 index] { get; set; }
        /// <summary>
        /// Returns the number of coordinates that are stored in this aggregate
        /// </summary>
        public abstract Int32 Length { get; }

        public abstract T[] Content { get; }
    }
}

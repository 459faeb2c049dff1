/*
 * Adds to IPointArrayBase a way to expose the backing vertex array of U directly.
 */
namespace Weaverbird.Geometry.IPoints
{
    using System;

    [Serializable()]
    public abstract class IPointArray<T, U> : IPointArrayBase<T>
    {
        protected IPointArray()
        {
        }

        public abstract U[] UncoverPrivateVertexArray();
    }
}

/*
 * Abstract indexed store of line segments, read and written as start and end point pairs, backed
 * by a T array.
 */
namespace Weaverbird.Geometry.IPoints
{
    public abstract class ILineArray<T>
    {
        public ILineArray()
        {
        }

        public abstract void GetLineAt(int index, out Wb3fPoint start, out Wb3fPoint end);
        public abstract void SetLineAt(int index, Wb3fPoint start, Wb3fPoint end);

        public abstract T[] Content { get; }

        public abstract int Length { get; }
    }
}

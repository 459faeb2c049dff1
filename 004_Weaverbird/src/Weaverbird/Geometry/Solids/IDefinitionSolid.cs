/*
 * Base for solids defined by a side count, a base circle, a top point and a circumscription
 * choice; subclasses produce the actual mesh through any factory. The constructor rejects fewer
 * than three sides and orients the base circle so the top lies on its non-negative side. The
 * static helpers write faces into a mesh cast to IFacesAggregate. Each fills a run of face slots
 * starting at faceIndex from vertex rings given by their starting index. The ring helpers close
 * the loop back to the ring starts, in most cases only when the open flag is set.
 */
using Weaverbird.AbstractSupport;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;

namespace Weaverbird.Geometry.Solids
{
    public abstract class IDefinitionSolid : ISolid
    {
        private Circle _baseCircle;
        private EPolygonToCircle _circumscribinRadius;
        private int _sides;
        private Wb3fPoint _top;
        public abstract IWrapperWesh<T, Wb3fPoint> MakeWesh<T>(IWeshFactory<T, Wb3fPoint> factory);

        public IDefinitionSolid(int sides, Circle circle,
                                Wb3fPoint top, EPolygonToCircle circumscribedCircleRadius)
        {
            if (sides < 3)
                throw new WbGeometryException(string.Format("Solids must have at least have three sides. The constructor assigns {0}.", sides));

            this._sides = sides;
            this._circumscribinRadius = circumscribedCircleRadius;
            this._baseCircle = circle;
            this._top = top;

            // A negative signed distance means the top is below the circle's plane, so the circle
            // is flipped to put the top on its positive side.
            if (this._baseCircle.Plane.DistanceTo(this._top) < 0)
                this._baseCircle.Flip();
        }

        public Circle Circle
        {
            get { return this._baseCircle; }
        }

        public EPolygonToCircle Circumscribed
        {
            get { return this._circumscribinRadius; }
        }

        public int Sides
        {
            get { return this._sides; }
        }

        public Wb3fPoint Top
        {
            get { return this._top; }
        }

        /// <summary>
        /// Builds with the default WeshFactory.
        /// </summary>
        public IWesh<Wb3fPoint> MakeWesh()
        {
            return this.MakeWesh<Wesh>(WeshFactory.Instance);
        }

        /// <summary>
        /// Writes one face of numFaceVertices consecutive indices from startVertexIndex. With open
        /// true they ascend, otherwise they descend: 4 and 10 give 10,11,12,13 or 13,12,11,10, so
        /// the flag sets the face's winding.
        /// </summary>
        internal static void SetSequentialFace<T>(IWesh<T> wesh, int numFaceVertices, int startVertexIndex,
                                                  bool open, int faceIndex) where T : struct, ICalculable<T>, IPrecisionEquatable<T>
        {
            var current_face = new WeshFace(numFaceVertices);
            if (open)
            {
                // Turns the count into the exclusive end index for the loop.
                numFaceVertices += startVertexIndex;
                while (startVertexIndex < numFaceVertices)
                {
                    current_face.Add(startVertexIndex++);
                }
            }
            else
            {
                for (int i = numFaceVertices - 1; i >= 0; --i)
                {
                    current_face.Add(i + startVertexIndex);
                }
            }
            ((IFacesAggregate) wesh).SetFace(faceIndex, current_face);
        }

        /// <summary>
        /// Writes baseVertexNumber triangles into slots from faceIndex, each joining index i of the
        /// first two rings with i+1 of topVertexNumber. With open true the last triangle wraps to
        /// topVertexNumber itself: 4 with open gives i = 0..2 plus a wrap face. Without open, i
        /// runs 0..3 and reaches topVertexNumber+4.
        /// </summary>
        internal static void SetQuadRingFaces<T>(IWesh<T> wesh,
                                                 int baseVertexNumber,
                                                 int baseCenterIndex,
                                                 int topVertexNumber,
                                                 int topCenterIndex,
                                                 bool open, int faceIndex)
            where T : struct, IPrecisionEquatable<T>, ICalculable<T>
        {
            if (open)
                --baseVertexNumber;
            // The mesh must implement IFacesAggregate, or the cast throws InvalidCastException.
            var ffmt = (IFacesAggregate) wesh;
            for (int i = 0; i < baseVertexNumber; ++i)
            {
                ffmt.SetFace(i + faceIndex, baseCenterIndex + i, topCenterIndex + i, topVertexNumber + i + 1);
            }
            if (open)
            {
                ffmt.SetFace(baseVertexNumber + faceIndex,
                             baseCenterIndex + baseVertexNumber, topCenterIndex + baseVertexNumber, topVertexNumber);
            }
        }

        /// <summary>
        /// Same layout as SetQuadRingFaces with the last two corners swapped, giving the opposite
        /// winding.
        /// </summary>
        internal static void SetQuadRingFacesReversed<T>(IWesh<T> wesh,
                                                         int baseVertexNumber,
                                                         int baseCenterIndex,
                                                         int topVertexNumber,
                                                         int topCenterIndex,
                                                         bool open, int faceIndex)
            where T : struct, ICalculable<T>, IPrecisionEquatable<T>
        {
            if (open)
                --baseVertexNumber; //because there is one extra face with open geometry
            var ffmt = (IFacesAggregate) wesh;
            for (int i = 0; i < baseVertexNumber; ++i)
            {
                ffmt.SetFace(i + faceIndex, baseCenterIndex + i, topVertexNumber + i + 1, topCenterIndex + i);
            }
            if (open)
            {
                ffmt.SetFace(baseVertexNumber + faceIndex,
                             baseCenterIndex + baseVertexNumber, topVertexNumber, topCenterIndex + baseVertexNumber);
            }
        }

        /// <summary>
        /// Always wraps, whatever the ring layout. For vertexNumber V it fills 2V slots from
        /// faceIndex, two triangles per step: the even slot comes from the first, second and fifth
        /// rings and the odd slot from the third, sixth and fourth. The final pair uses offset 0 on
        /// the second, fifth and sixth rings to close the loop; with V = 3, slots 0..3 come from
        /// the loop and 4,5 from the wrap.
        /// </summary>
        internal static void SetDoubleQuadRingFaces<T>(IWesh<T> wesh,
                                                       int vertexNumber,
                                                       int firstRingIndex,
                                                       int secondRingIndex,
                                                       int thirdRingIndex,
                                                       int fourthRingIndex,
                                                       int fifthRingIndex,
                                                       int sixthRingIndex,
                                                       int faceIndex)
            where T : struct, IPrecisionEquatable<T>, ICalculable<T>
        {
            --vertexNumber;
            var ffmt = (IFacesAggregate) wesh;
            for (int i = 0; i < vertexNumber; ++i)
            {
                ffmt.SetFace(i * 2 + faceIndex, firstRingIndex + i, secondRingIndex + i + 1, fifthRingIndex + i + 1);
                ffmt.SetFace(i * 2 + 1 + faceIndex, thirdRingIndex + i, sixthRingIndex + i + 1, fourthRingIndex + i);
            }
            ffmt.SetFace(vertexNumber * 2 + faceIndex, firstRingIndex + vertexNumber, secondRingIndex, fifthRingIndex);
            ffmt.SetFace(vertexNumber * 2 + 1 + faceIndex, thirdRingIndex + vertexNumber, sixthRingIndex,
                         fourthRingIndex + vertexNumber);
        }

        /// <summary>
        /// Writes vertexNumber quads from four rings. With open true, the second and fourth ring
        /// indices run one ahead of the first and third, and the last quad wraps to their start.
        /// Without it, all four rings use the same i: first+i, second+i, fourth+i, third+i.
        /// </summary>
        internal static void SetOffsetQuadRingFaces<T>(IWesh<T> wesh,
                                                       int vertexNumber,
                                                       int firstRingIndex,
                                                       int secondRingIndex,
                                                       int thirdRingIndex,
                                                       int fourthRingIndex,
                                                       bool open, int faceIndex)
            where T : struct, ICalculable<T>, IPrecisionEquatable<T>
        {
            if (open)
                --vertexNumber;
            var ffmt = (IFacesAggregate) wesh;
            int shift = open ? 1 : 0;
            for (int i = 0; i < vertexNumber; ++i)
            {
                ffmt.SetFace(i + faceIndex, firstRingIndex + i, secondRingIndex + i + shift,
                             fourthRingIndex + i + shift, thirdRingIndex + i);
            }
            if (open)
            {
                ffmt.SetFace(vertexNumber + faceIndex, firstRingIndex + vertexNumber, secondRingIndex,
                             fourthRingIndex, thirdRingIndex + vertexNumber);
            }
        }
    }
}

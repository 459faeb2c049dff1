/*
 * Stores a closed polyline as an array of single-precision points and presents it both as a curve
 * and as a one-face mesh. The constructors fill the inherited point array from lists, jagged
 * arrays or flat coordinate triples. The Fill methods overwrite the slots of an array that is
 * already sized, so the static factories first allocate sidesCount points and then fill them.
 * Double-precision views convert points on each read or write. The closing edge from the last
 * point back to the first is counted during measurement, not stored as a repeated point.
 */
using System;
using System.Collections.Generic;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Storage;

namespace Weaverbird.Geometry.IPoints
{
    public class WbPolyline3fClosed : PointArray<Wb3fPoint>,
         IReadOnlyVertex3fAggregate<Wb3dPoint>, IVertex3fAggregate<Wb3dPoint>, IReadOnlyWesh<Wb3fPoint>,
         IReadOnlyVertex3fAggregate<Wb3fPoint>, IGeometry, IClosedPolylineCurve, ICurve,
         IPrecisionEquatable, IValidable, IReadOnlyFacesAggregate
    {
        public WbPolyline3fClosed(int capacityValue)
            : base(capacityValue) {}

        public WbPolyline3fClosed(List<Wb3fPoint> list)
            : base(list.ToArray()) {}

        public WbPolyline3fClosed(Wb3fPoint[] points)
            :base(points) {}

        /// <summary>
        /// Each inner array becomes one point, so the point count equals the outer array length.
        /// </summary>
        public WbPolyline3fClosed(float[][] array)
            : base(array.Length)
        {
            for (int i = 0; i < array.Length; ++i)
                this[i] = new Wb3fPoint(array[i]);
        }

        /// <summary>
        /// Reads the flat array as consecutive x, y, z triples: point i is built from offset k =
        /// 3i, so six floats give two points.
        /// </summary>
        public WbPolyline3fClosed(float[] array)                 
            : base(array.Length / 3)
        {
            for (int i = 0, k =0; k < array.Length; ++i, k += 3)
                this[i] = new Wb3fPoint(array, k);
        }

        #region IReadOnlyGraph3dAggregate<Wb3dPoint> Members

        /// <summary>
        /// Converts the last stored point to double precision, and throws on an empty polyline
        /// instead of reading index -1.
        /// </summary>
        public  Wb3dPoint End
        {
          get
          {
            if (VertexLength <= 0)
              throw new InvalidOperationException("There are no points forming this polyline");
            return (Wb3dPoint)this[VertexLength - 1];
          }
        }

        Wb3dPoint IReadOnlyVertex3fAggregate<Wb3dPoint>.VertexAt(int index)
        {
          return (Wb3dPoint) (base.VertexAt(index));
        }

        public void SetVertex(int index, Wb3dPoint value)
        {
            base.SetVertex(index, (Wb3fPoint)value);
        }

        public    Wb3dPoint Start
        {
          get
          {
            if (this.VertexLength <= 0)
              throw new InvalidOperationException("There are no points forming this polyline");
            return (Wb3dPoint)this[0];
          }
        }
        #endregion

        #region IReadOnlyWesh3dFaces Members

        /// <summary>
        /// In the mesh view the polyline is a single n-gon face with no normals, colors or texture
        /// coordinates, so these members return fixed values.
        /// </summary>
        public IVertex3fAggregate<Wb3fPoint> FaceNormals
        {
            get { return null;  }
        }

        public WeshFacesNgons FaceSupport
        {
            get
            {
                 return WeshFacesNgons.NgonAnyType;
            }
        }

        public int FaceLength
        {
            get { return 1; }
        }

        public bool HasColors
        {
            get { return false;  }
        }

        public bool HasCoordinates
        {
            get { return false; }
        }

        public bool HasFaceNormals
        {
            get { return false; }
        }

        public bool HasNormals
        {
            get { return false; }
        }

        public bool InstanceHasImplementation
        {
            get { return true; }
        }

        public bool IsManifold()
        {
            return false;
        }

        public bool IsValid
        {
            // Valid only when every vertex passes Wb3fPoint.Validate and there are at least three
            // vertices, the fewest that can enclose an area.
            get { return System.Array.TrueForAll<Wb3fPoint>(UncoverPrivateVertexArray(), 
                    Wb3fPoint.Validate) && VertexLength > 2  ; }
        }

        public  double Perimeter
        {
          get
          {
            if (VertexLength == 0) return 0.0;
            Wb3fPoint point0 = this[0];
            // Starts with the closing edge from the last point back to the first, then adds each
            // consecutive edge. For a unit square of four points that is 1 + 3 = 4, and a single
            // point gives 0.
            double perimeter = point0.DistanceToP(this[this.VertexLength - 1]);
            for (int index = 1; index < this.VertexLength; ++index)
              perimeter += this[index-1].DistanceToP(this[index]);
            return perimeter;
          }
        }

        double ICurve.Length
        {
            get { return this.Perimeter;}
        }

        public IVertex3fAggregate<Wb3fPoint> Normals
        {
            get { return null; }
        }

        public static WbPolyline3fClosed CircumscribedPolygon(int sidesCount, Circle circle)
        {
            WbPolyline3fClosed polygon = new WbPolyline3fClosed(sidesCount);
            polygon.FillCircumscribedPolygon(circle);
            return polygon;
        }

        public static  WbPolyline3fClosed InscribedPolygon(int sidesCount, Circle circle)
        {
          WbPolyline3fClosed polygon = new WbPolyline3fClosed(sidesCount);
          polygon.FillInscribedPolygon(circle);
          return polygon;
        }

        public static WbPolyline3fClosed StarPolygon(int sidesCount, Circle circle, float r)
        {
          WbPolyline3fClosed polygon = new WbPolyline3fClosed(sidesCount);
          polygon.FillStarPolygon(circle, r);
          return polygon;
        }

        public static bool Validate(WbPolyline3fClosed wbPolyline3fClosed)
        {
          return wbPolyline3fClosed.IsValid;
        }

        /// <summary>
        /// The index is not used: the only face is built from the vertex count.
        /// </summary>
        public  WeshFace FaceAt(int index)
        {
          return WeshFace.NewAsList(this.VertexLength);
        }

        public  int FacesWithNSides(int n)
        {
          // The single face has as many sides as there are vertices, so only that n reports one
          // face.
          return n != this.VertexLength ? 0 : 1;
        }

        public void FillCircumscribedPolygon(Circle circle)
        {
          // Uses half the central angle, π/n. Dividing the radius by cos(π/n) moves the vertices
          // outward so the edge midpoints lie at the original radius. With four sides the radius
          // grows by about 1.414, and the vertices sit at parameters π/4, 3π/4, 5π/4 and 7π/4. The
          // new radius is assigned on the circle that was passed in.
          double angle = Math.PI / this.VertexLength;
          circle.Radius = circle.Radius / Math.Cos(angle);
          for (int i = 0; i < this.VertexLength; ++i)
            this[i] = (Wb3fPoint) circle.PointAt(angle*(1 + 2*i));
        }

        public  void FillInscribedPolygon(Circle circle)
        {
          // Vertices are spaced by the full central angle, 2π/n, starting at parameter 0, all at
          // the given radius.
          double angle = 2 * Math.PI / this.VertexLength;
          for (int i = 0; i < this.VertexLength; ++i)
            this[i] = (Wb3fPoint) circle.PointAt(angle*i);
        }

        public  void FillStarPolygon(Circle circle, float r)
        {
          // Tips go at even indices on the circle's own radius, and odd indices go on radius r
          // halfway between neighbouring tips. With ten points there are five tips at multiples of
          // 2π/5, and inner points at π/5, 3π/5 and so on.
          int tipsCount = this.VertexLength / 2;
          double angle = Math.PI/tipsCount;
          Circle circle1 = circle;
          circle1.Radius = r;
          for (int i = 0; i < tipsCount; ++i)
          {
            this[i*2] = (Wb3fPoint) circle.PointAt(angle*2.0*i);
            this[i*2 + 1] = (Wb3fPoint) circle1.PointAt(angle*(1 + 2*i));
          }
        }
        
        public void SendToDocument(IDocument doc)
        {
          doc.Add((IGeometry)this);
        }

        /// <summary>
        /// Returns the polyline itself, since a single face has no other face whose direction must
        /// agree with it.
        /// </summary>
        public IReadOnlyWesh<Wb3fPoint> WithUnifiedFacesDirections()
        {
          return this;
        }
        #endregion
    }
}

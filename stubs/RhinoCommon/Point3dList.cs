// Stand-in for the CAD host's geometry library (assembly RhinoCommon): a growable list of points,
// the base of Polyline. Not the host's code; written from the calls.
using System.Collections.Generic;
using Rhino.Geometry;

namespace Rhino.Collections
{
    public class Point3dList : List<Point3d>
    {
        public Point3dList(int initialCapacity)
            : base(initialCapacity)
        {
        }

        public void Add(double x, double y, double z)
        {
            Add(new Point3d(x, y, z));
        }
    }
}

// Stand-in for the CAD host's geometry library (assembly RhinoCommon): a NURBS surface as storage of
// knots and control points, with its knot and point lists. Not the host's code; written from the
// calls.
using System;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public class NurbsSurface : GeometryBase
    {
        private NurbsSurface(int orderU, int orderV, int pointCountU, int pointCountV)
        {
            KnotsU = new NurbsSurfaceKnotList(orderU + pointCountU - 2);
            KnotsV = new NurbsSurfaceKnotList(orderV + pointCountV - 2);
            Points = new NurbsSurfacePointList(pointCountU, pointCountV);
        }

        public NurbsSurfaceKnotList KnotsU { get; private set; }

        public NurbsSurfaceKnotList KnotsV { get; private set; }

        public NurbsSurfacePointList Points { get; private set; }

        /// <summary>
        /// A surface with every knot zero and every control point at the origin with weight 1; null
        /// when a dimension, order or point count cannot make a surface (an order below 2, or fewer
        /// points than the order).
        /// </summary>
        public static NurbsSurface Create(int dimension, bool isRational, int orderU, int orderV, int pointCountU, int pointCountV)
        {
            if (dimension < 1 || orderU < 2 || orderV < 2 || pointCountU < orderU || pointCountV < orderV)
                return null;
            return new NurbsSurface(orderU, orderV, pointCountU, pointCountV);
        }

        /// <summary>Knots never decrease and every weight is positive.</summary>
        public override bool IsValid
        {
            get { return KnotsU.IsNonDecreasing() && KnotsV.IsNonDecreasing() && Points.WeightsPositive(); }
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class NurbsSurfaceKnotList
    {
        private readonly double[] _knots;

        internal NurbsSurfaceKnotList(int count)
        {
            _knots = new double[count];
        }

        public double this[int index]
        {
            get { return _knots[index]; }
            set { _knots[index] = value; }
        }

        internal bool IsNonDecreasing()
        {
            for (int i = 1; i < _knots.Length; i++)
                if (_knots[i] < _knots[i - 1])
                    return false;
            return true;
        }
    }

    public class NurbsSurfacePointList
    {
        private readonly ControlPoint[,] _points;

        internal NurbsSurfacePointList(int countU, int countV)
        {
            _points = new ControlPoint[countU, countV];
            for (int u = 0; u < countU; u++)
                for (int v = 0; v < countV; v++)
                    _points[u, v] = new ControlPoint { Weight = 1.0 };
        }

        public ControlPoint GetControlPoint(int u, int v)
        {
            return _points[u, v];
        }

        public bool SetControlPoint(int u, int v, ControlPoint cp)
        {
            if (u < 0 || v < 0 || u >= _points.GetLength(0) || v >= _points.GetLength(1))
                return false;
            _points[u, v] = cp;
            return true;
        }

        internal bool WeightsPositive()
        {
            foreach (var cp in _points)
                if (!(cp.Weight > 0))
                    return false;
            return true;
        }
    }
}

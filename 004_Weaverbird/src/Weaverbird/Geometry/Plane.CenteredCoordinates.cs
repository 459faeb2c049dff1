using Weaverbird.Geometry.IPoints;

namespace Weaverbird.Geometry
{
    public partial struct Plane
    {
        /// <summary>
        /// Writes the points minus their average as a 3 by n matrix, row-major: the X values
        /// first, then the Y values, then the Z values. Returns the average.
        /// </summary>
        private static unsafe Wb3dPoint CopyCenteredCoordinates(Wb3fPoint[] points, double* data)
        {
            int count = points.Length;
            double x = 0.0;
            double y = 0.0;
            double z = 0.0;
            for (int i = 0; i < count; i++)
            {
                x += points[i].X;
                y += points[i].Y;
                z += points[i].Z;
            }
            x /= count;
            y /= count;
            z /= count;
            for (int i = 0; i < count; i++)
            {
                data[i] = points[i].X - x;
                data[count + i] = points[i].Y - y;
                data[2 * count + i] = points[i].Z - z;
            }
            return new Wb3dPoint(x, y, z);
        }
    }
}

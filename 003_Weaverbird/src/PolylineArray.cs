/*
 * Stores closed polylines as Rhino polylines and converts them to and from the library's
 * closed-polyline type, which leaves the closing point implicit.
 */
using Rhino.Geometry;
using Weaverbird.CommonSupport;
using Weaverbird.Geometry.IPoints;

internal sealed class PolylineArray : IPolylineArray<Polyline>
{
    Polyline[] polyline;
    public PolylineArray(int length)
    {
        // Entries stay null until the setter fills them.
        polyline = new Polyline[length];
    }
    public override Polyline[] Content { get { return polyline; } }
    public override int Length { get { return polyline.Length; } }
    public override WbPolyline3fClosed this[int index]
    {
        get
        {
            var v = polyline[index];
            // Every stored vertex is copied, except the closing point of a host polyline that
            // already repeats its first point.
            var f = new Wb3fPoint[v.IsClosed ? v.Count - 1 : v.Count];
            for (int i = 0; i < f.Length; i++)
            {
                var p = v[i];
                f[i] = new Wb3fPoint((float)p.X, (float)p.Y, (float)p.Z);
            }
            return new WbPolyline3fClosed(f);
        }
        set
        {
            var v = new Polyline(value.VertexLength);
            for (var i = 0; i < value.VertexLength; i++)
            {
                var p = value.VertexAt(i);
                v.Add(p.X, p.Y, p.Z);
            }

            // Repeating vertex 0 closes the host polyline, so a 4-vertex square is stored as 5
            // points and the getter reads back 4. The value must have at least one vertex.
            var fp = value.VertexAt(0);
            v.Add(fp.X, fp.Y, fp.Z);
            polyline[index] = v;
        }
    }
}

/*
 * Wraps an array of Rhino lines so shared code can read and write each line as a pair of float end
 * points; Content returns the same array that was passed in or allocated.
 */
using Rhino.Geometry;
using Weaverbird.CommonSupport;
using Weaverbird.Geometry.IPoints;
using Line = Rhino.Geometry.Line;

sealed class LineArray : ILineArray<Line>
{
    Line[] line;
    public LineArray(int length) { line = new Line[length]; }
    public LineArray(Line[] lines) { line = lines; }
    public override Line[] Content { get { return line; } }
    public override int Length { get { return line.Length; } }
    public override void GetLineAt(int i, out Wb3fPoint from, out Wb3fPoint to)
    {
        var l = line[i];
        from = Support.ImportAsFloat(l.From);
        to = Support.ImportAsFloat(l.To);
    }

    public override void SetLineAt(int i, Wb3fPoint from, Wb3fPoint to)
    {
        // Float components widen back to double.
        line[i] = new Line(from.X, from.Y, from.Z, to.X, to.Y, to.Z);
    }
}

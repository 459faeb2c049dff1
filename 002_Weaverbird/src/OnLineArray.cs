using RMA.OpenNURBS;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Geometry.IPoints;

/// <summary>
/// Represents a set of lines defined in the Rhino SDK.
/// </summary>
internal class OnLineArray : ILineArray<OnLine>
{
    #region Member Variables
    /// <summary>
    /// Shares the caller's array when built from one; no copy is made.
    /// </summary>
    private OnLine[] _lines;
    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <param name="length">The length of this array.</param>
    public OnLineArray(int length)
    {
        this._lines = new OnLine[length];
    }

    /// <summary>
    /// Sets the internal array of lines to be the one provided.
    /// </summary>
    /// <param name="lines">The array of lines to use forward.</param>
    public OnLineArray(OnLine[] lines)
    {
        this._lines = lines;
    }

    #endregion

    #region ILineArray<OnLine> Members

    /// <summary>
    /// Returns the internal array.
    /// </summary>
    public override OnLine[] Content
    {
        get { return this._lines; }
    }

    /// <summary>
    /// Returns the length of the internal array.
    /// </summary>
    public override int Length
    {
        get { return this._lines.Length; }
    }

    /// <summary>
    /// Points are narrowed to single precision.
    /// </summary>
    public override void GetLineAt(int i, out Wb3fPoint from, out Wb3fPoint to)
    {
        var onLine = this._lines[i];
        from = Support.ImportAsFloat(onLine.from);
        to = Support.ImportAsFloat(onLine.to);
    }

    public override void SetLineAt(int i, Wb3fPoint from, Wb3fPoint to)
    {
        var p0 = Support.Export(from);
        var p1 = Support.Export(to);
        this._lines[i] = new OnLine(p0, p1);

        // The exported points are released right after use, since OnLine holds its own copies.
        p0.Dispose();
        p1.Dispose();
    }

    #endregion
}

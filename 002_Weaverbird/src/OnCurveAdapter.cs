/*
 * Wraps a native Rhino curve so it can be used as a read-only line with two vertices: vertex 0 is
 * the start point and vertex 1 the end point, both converted through Support.Import. Length asks
 * Rhino for the curve length, and IsWelded treats a zero length as welded. Sending to a document
 * writes only the straight segment between the two ends.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Storage;
using Weaverbird.Numbers;
using Weaverbird.DotNetSdkSupport;

/// <summary>
/// Abstracts around a curve. 
/// </summary>
internal partial class OnCurveAdapter : IGeometry, ICurve, IVertex3fAggregate<Wb3dPoint>, IReadOnlyVertex3fAggregate<Wb3dPoint>, ILineCurve, IPrecisionEquatable, IValidable
{
    #region Member Variables

    private RMA.OpenNURBS.IOnCurve _curve;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes the Object with the contained curve.
    /// </summary>
    /// <param name="crv">The curve this should contain.</param>
    public OnCurveAdapter(RMA.OpenNURBS.IOnCurve crv)
    {
        // A null curve is rejected here, and _curve is never reassigned, so the other members call
        // it without a check.
        if (crv == null)
            throw new ArgumentNullException();

        _curve = crv;
    }

    #endregion

    #region Parametrical

    /// <summary>
    /// Returns the line.
    /// </summary>
    public LineCurve ToLineCurve()
    {
        return new LineCurve(this.Start, this.End);
    }

    #endregion

    public Wb3dPoint Start
    {
        get { return Support.Import(_curve.PointAtStart()); }
    }

    public Wb3dPoint End
    {
        get { return Support.Import(_curve.PointAtEnd()); }
    }

    /// <summary>
    /// Checks if two curves have the same domain.
    /// </summary>
    /// <param name="other">The curve to compare against.</param>
    /// <returns>True if equal, false otherwise.</returns>
    public bool Equals(Object other, IPrecision precision)
    {
        // Only closed polyline curves are compared, through EqualsClosedPolylineCurve; any other
        // object, including null, gives false.
        if (other is IClosedPolylineCurve)
            return this.EqualsClosedPolylineCurve((IClosedPolylineCurve)other, precision);
        return false;
    }

    #region ISerializable

    public void SendToDocument(IDocument document)
    {
        this.ToLineCurve().SendToDocument(document);
    }

    #endregion

    #region Length

    public double Length
    {
        get
        {
            double len = 0.0;
            // If Rhino cannot measure the curve, an ApplicationException is raised, and it also
            // surfaces through IsWelded.
            if (!_curve.GetLength(ref len))
                throw new ApplicationException("Rhino cannot calculate the length of this curve");
            // The double length is rounded to single precision and widened back; for example, 0.1
            // becomes 0.100000001490116.
            return System.Convert.ToSingle(len);
        }
    }

    #endregion

    #region IGeometry Members

    public bool IsValid
    {
        get { return _curve.IsValid(); }
    }

    #endregion

    #region Vertices

    public void SetVertex(int index, Wb3dPoint location)
    {
        throw new NotSupportedException("This type is read-only");
    }

    public bool? IsWelded
    {
        // The comparison is exact on the float-rounded length, so a length of 1e-50 rounds to 0
        // and counts as welded.
        get { return this.Length == 0.0; }
    }

    public int VertexLength
    {
        get { return 2; }
    }

    public Wb3dPoint VertexAt(int index)
    {
        switch (index)
        {
            case 0:
                return Support.Import(_curve.PointAtStart());
            case 1:
                return Support.Import(_curve.PointAtEnd());
            default:
                throw new ArgumentOutOfRangeException("index");
        }
    }

    #endregion
}

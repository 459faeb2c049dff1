/*
 * Shared base for inset weavers. It stores the number provider and the inset type, declares
 * unwelded output of triangles and quads that needs welded topology, and turns the inset type into
 * an Interpolator.
 */
using Weaverbird;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;

internal abstract class InsetWeaverBase : NumberProviderWeaverBase
{
    /// <summary>
    /// Decides which Interpolator CreateInsetAlgorithm builds.
    /// </summary>
    protected EInsetType insetType;
    /// <summary>
    /// Can be replaced after construction through the NumberProvider setter.
    /// </summary>
    protected INumberProvider numberProvider;

    public InsetWeaverBase(INumberProvider numberProvider, EInsetType insetType)
    {
        this.insetType = insetType;
        this.numberProvider = numberProvider;
    }

    public sealed override INumberProvider NumberProvider
    {
        get { return this.numberProvider; }
        set { this.numberProvider = value; }
    }

    public override bool MayLeaveUnusedVertices
    {
        get { return false; }
    }

    public override WeshFacesNgons NgonOutput
    {
        get { return WeshFacesNgons.TrisAndQuads; }
    }

    /// <summary>
    /// This is false rather than null, so the output is declared unwelded rather than unknown.
    /// </summary>
    public override bool? OutputIsWelded
    {
        get { return false; }
    }

    public override bool MustHaveTopologyWelded
    {
        get { return true; }
    }

    /// <summary>
    /// Parallelogram maps to DistanceInterpolator and Percent maps to PercentInterpolator. Any
    /// other value throws.
    /// </summary>
    protected Interpolator CreateInsetAlgorithm()
    {
        // Each call builds a new interpolator, and nothing is cached between calls.
        switch (this.insetType)
        {
            case (EInsetType.Parallelogram):
                return new DistanceInterpolator();
            case (EInsetType.Percent):
                return new PercentInterpolator();
            default:
                throw new WbConsideredImplementationException("Dependent algorithms for offset are not availaible.");
        }
    }
}

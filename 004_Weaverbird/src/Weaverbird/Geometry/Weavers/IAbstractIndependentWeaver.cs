using Weaverbird.Geometry.IWeshes;

namespace Weaverbird.Geometry.Weavers
{
    /// <summary>
    /// Base of the weavers that compute each level from the topology alone. The defaults keep
    /// every vertex, the input face kinds and a welded output; subclasses override them.
    /// </summary>
    internal abstract class IAbstractIndependentWeaver : WeaverBase
    {
        public override bool MayLeaveUnusedVertices
        {
            get { return false; }
        }

        public override WeshFacesNgons NgonOutput
        {
            get { return WeshFacesNgons.SameAsInput; }
        }

        public override bool? OutputIsWelded
        {
            get { return true; }
        }
    }
}

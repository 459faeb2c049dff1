/*
 * Builds the dual of the source mesh as a Rhino command, producing polylines through the
 * ngon-aware factory rather than a mesh. The level cap and alert threshold are both 1, and
 * OperationSettings is built from the factory alone.
 */
using System;
using RMA.OpenNURBS;
using Weaverbird.DotNetSdkSupport;
using RMA.Rhino;
using Weaverbird.Threading;
namespace Weaverbird.Commands
{
	public class WbDualCommand : WeshBasedCommandBase
	{
		public WbDualCommand() : base(false) { }
        protected override int MaximumAbsoluteSubDLevel
        {
            get
            {
                return 1;
            }
        }
        protected override int MaximumThresholdAlertLevel
        {
            get
            {
                return 1;
            }
        }
        public override Guid CommandUUID() { return new Guid("{DCA10315-1769-4761-C428-63933B357D51}"); }
        internal override Weaverbird.DotNetSdkSupport.IOnBakeable BakeMesh(Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> source, int subdLevel, ENakedEdge sorftenNakedEdge, ThreadPolice police)
        {
            return WbStatic.Dual<OnPolylineArray>(source, OperationSettings.Create<OnPolylineArray>
                (OnNgonAwareFactory.Instance));
        }
    }
}

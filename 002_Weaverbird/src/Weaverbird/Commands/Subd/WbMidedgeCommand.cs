/*
 * Runs midedge subdivision as a Rhino command with no extra options, forwarding the level,
 * pulling, align and naked-edge choices to Subdivisions.Midedge and baking a mesh.
 */
using System;
using RMA.OpenNURBS;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IPoints;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Computation;
using RMA.Rhino;
using Weaverbird.Threading;
namespace Weaverbird.Commands.Subd
{
	public sealed class WbMidedgeCommand : LocationConstantCommandBase
	{

        public WbMidedgeCommand() : base() { }

        /// <summary>
        /// Returns 5 as this command's threshold-alert level for the base class, lower than the 9
        /// used by HC smoothing.
        /// </summary>
        protected override int MaximumThresholdAlertLevel
        {
            get
            {
                return 5;
            }
        }
        public override Guid CommandUUID() { return new Guid("{31DEDCEC-ED50-1412-6547-4947C8397CC3}"); }
        internal override Weaverbird.DotNetSdkSupport.IOnBakeable BakeMesh(Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> source, int subdLevel, ENakedEdge sorftenNakedEdge, ThreadPolice police)
        {
            // OnBakerFactory makes the result a mesh rather than a polyline array.
            return Subdivisions.Midedge<OnMeshBaker>(source, OperationSettings.Create<OnMeshBaker>
                (OnBakerFactory.Instance, subdLevel, PullingBrepMesh, Align,
                sorftenNakedEdge, police));
        }

        protected override bool SupportsAlign
        {
            get
            {
                return true;
            }
        }
    }
}

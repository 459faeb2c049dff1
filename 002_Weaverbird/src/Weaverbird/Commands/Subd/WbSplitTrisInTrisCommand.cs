/*
 * Runs the triangles-into-triangles split as a Rhino command. Unlike the other commands in this
 * set, it passes the level to Subdivisions.SplitTrisInTris directly. It lifts the absolute level
 * cap to int.MaxValue and sets the alert threshold to 15, so very high levels are accepted.
 */
using System;
using RMA.OpenNURBS;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Computation;
using Weaverbird.DotNetSdkSupport;
using RMA.Rhino;
using Weaverbird.Threading;
namespace Weaverbird.Commands.Subd
{
	public sealed class WbSplitTrisInTrisCommand : LocationConstantCommandBase
	{

        public WbSplitTrisInTrisCommand() : base() { }
        public override Guid CommandUUID() { return new Guid("{CE486183-E153-CB68-1145-CD4C6C894201}"); }
        internal override Weaverbird.DotNetSdkSupport.IOnBakeable BakeMesh(Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> source, int subdLevel, ENakedEdge sorftenNakedEdge, ThreadPolice police)
        {
            // subdLevel goes in as its own argument while the settings get a level of 1 (0 for
            // level 0, which gives the input back), so the level is never applied twice.
            return Subdivisions.SplitTrisInTris<OnMeshBaker>(source, subdLevel, 
                OperationSettings.Create<OnMeshBaker>(OnBakerFactory.Instance,
                subdLevel < 1 ? 0 : 1, PullingBrepMesh, Align,police));
        }

        protected override bool SupportsAlign
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Alert threshold of 15 for this command, compared with 5 for midedge and 9 for HC
        /// smoothing.
        /// </summary>
        protected override int MaximumThresholdAlertLevel
        {
            get
            {
                return 15;
            }
        }

        /// <summary>
        /// int.MaxValue sets no practical upper bound on the level from this command's side.
        /// </summary>
        protected override int MaximumAbsoluteSubDLevel
        {
            get
            {
                return int.MaxValue;
            }
        }
    }
}

/*
 * Runs quad splitting as a Rhino command with no extra options. BakeMesh packs the level, pulling,
 * align and naked-edge choices into OperationSettings for Subdivisions.SplitQuads, and
 * OnBakerFactory makes the output a mesh.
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
	public sealed class WbSplitQuadsCommand : LocationConstantCommandBase
	{
        public WbSplitQuadsCommand() : base() { }
        public override Guid CommandUUID() { return new Guid("{4181b527-5acb-4c20-82f4-246cda181956}"); }
        internal override Weaverbird.DotNetSdkSupport.IOnBakeable BakeMesh(Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> source, int subdLevel, ENakedEdge sorftenNakedEdge, ThreadPolice police)
        {
            // Neither the level cap nor the alert threshold is overridden here, so both stay at
            // the base-class defaults.
            return Subdivisions.SplitQuads<OnMeshBaker>(source, OperationSettings.Create<OnMeshBaker>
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

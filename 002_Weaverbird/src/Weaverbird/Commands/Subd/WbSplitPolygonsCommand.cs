/*
 * Runs polygon splitting as a Rhino command with no extra options. The level, pulling, align and
 * naked-edge choices go through OperationSettings to Subdivisions.SplitPolygons, and the result is
 * baked as a mesh.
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
	public sealed class WbSplitPolygonsCommand : LocationConstantCommandBase
	{

        public WbSplitPolygonsCommand() : base() { }
        public override Guid CommandUUID() { return new Guid("{59117901-41A0-F467-5B96-C61C8A0C4094}"); }
        internal override Weaverbird.DotNetSdkSupport.IOnBakeable BakeMesh(Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> source, int subdLevel, ENakedEdge sorftenNakedEdge, ThreadPolice police)
        {
            return Subdivisions.SplitPolygons<OnMeshBaker>(source, OperationSettings.Create<OnMeshBaker>
                (OnBakerFactory.Instance, subdLevel, PullingBrepMesh, Align, 
                sorftenNakedEdge, police));
        }

        /// <summary>
        /// Reports to the base class that this command accepts alignment; BakeMesh forwards the
        /// Align value to the settings.
        /// </summary>
        protected override bool SupportsAlign
        {
            get
            {
                return true;
            }
        }
    }
}

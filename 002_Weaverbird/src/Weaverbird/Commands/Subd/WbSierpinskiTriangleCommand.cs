/*
 * Runs Sierpinski-triangle subdivision as a Rhino command, baking a mesh from the source using the
 * command's level, pulling and align settings.
 */
using System;
using RMA.OpenNURBS;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IPoints;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Computation;
using Weaverbird.Threading;
namespace Weaverbird.Commands.Subd
{
	public sealed class WbSierpinskiTriangleCommand : LocationConstantCommandBase
	{
        public WbSierpinskiTriangleCommand() : base() { }
        public override Guid CommandUUID() { return new Guid("{1602E459-4542-1909-C046-916483230F84}"); }
        internal override Weaverbird.DotNetSdkSupport.IOnBakeable BakeMesh(Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> source, int subdLevel, ENakedEdge sorftenNakedEdge, ThreadPolice police)
        {
            // OnBakerFactory makes the output a mesh, and the level goes into the settings rather
            // than being passed as a separate argument.
            return Subdivisions.SierpinskiTriangle<OnMeshBaker>(source, OperationSettings.Create<OnMeshBaker>
                (OnBakerFactory.Instance, subdLevel, PullingBrepMesh, Align, police));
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

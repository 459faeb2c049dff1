/*
 * Runs Catmull-Clark subdivision on a selected wesh. It passes the count, the stored pulling
 * object, the Align state and the naked-edge choice to Subdivisions.CatmullClark and bakes the
 * result as a mesh.
 */
using System;
using RMA.Rhino;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Other;
using Weaverbird.Geometry.IWeshes.Wb3fAsMono;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Numbers;
using Weaverbird.Threading;

namespace Weaverbird.Commands.Subd
{
    public sealed class WbCatmullClarkCommand : LocationConstantCommandBase
    {
        /// <summary>
        /// Uses the parameterless base constructor, unlike the blur command, which passes false for
        /// smooth support.
        /// </summary>
        public WbCatmullClarkCommand() : base() { }

        public override Guid CommandUUID()
        {
            return new Guid("{51716627-65eb-4c29-82f4-236caa180956}");
        }

        /// <summary>
        /// Align is read here, so ExecuteCommand has to have set it first; otherwise the getter
        /// throws InvalidOperationException.
        /// </summary>
        internal override IOnBakeable BakeMesh(IReadOnlyWesh<Wb3fPoint> self, Int32 intParameter, ENakedEdge naked, ThreadPolice police)
        {
       
            return Subdivisions.CatmullClark<OnMeshBaker>(self, OperationSettings.Create<OnMeshBaker>(OnBakerFactory.Instance,
                                                                intParameter,
                                                                PullingBrepMesh,
                                                                Align,naked,
                                                                police));
          

        }
      
        /// <summary>
        /// Returning true makes ExecuteCommand reset Align to false, and lets the KeepOnSrf picker
        /// ask about border alignment for open objects.
        /// </summary>
        protected override bool SupportsAlign
        {
            get { return true; }
        }
    }
}

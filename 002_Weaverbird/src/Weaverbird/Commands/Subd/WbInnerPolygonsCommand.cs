/*
 * Builds inner polygons of a selected wesh through Subdivisions.InnerPolygon, using the stored
 * pulling object and the Align state. It bakes a mesh for triangle-and-quad input and polylines
 * for any other face support.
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
using Weaverbird.Geometry.IWeshes.Facing;

namespace Weaverbird.Commands.Subd
{
    public sealed class WbInnerPolygonsCommand : LocationConstantCommandBase
    {
        public WbInnerPolygonsCommand() : base() { }

        public override Guid CommandUUID()
        {
            return new Guid("{133E8D33-1129-183C-D56C-71E3C4431B36}");
        }

        /// <summary>
        /// naked is not passed on. Align is read in both branches, so ExecuteCommand must already
        /// have set it, or the getter throws.
        /// </summary>
        internal override IOnBakeable BakeMesh(IReadOnlyWesh<Wb3fPoint> self, Int32 intParameter, ENakedEdge naked, ThreadPolice police)
        {
          if (self.FaceSupport ==
            WeshFacesNgons.TrisAndQuads)
            return Subdivisions.InnerPolygon<OnMeshBaker>(self, OperationSettings.Create<OnMeshBaker>(OnBakerFactory.Instance,
                                                                intParameter,
                                                                PullingBrepMesh,
                                                                Align, police));
            // Reached for any face support other than TrisAndQuads; it uses the n-gon-aware
            // factory and a polyline-array baker.
            return Subdivisions.InnerPolygon<OnPolylineArray>(self, OperationSettings.Create<OnPolylineArray>(OnNgonAwareFactory.Instance,
                                                               intParameter,
                                                               PullingBrepMesh,
                                                               Align, police));

        }


        /// <summary>
        /// Returning true lets ExecuteCommand initialise Align and enables the border-alignment
        /// prompt.
        /// </summary>
        protected override bool SupportsAlign
        {
            get { return true; }
        }
    }
}

/*
 * Makes a stellated version of a selected wesh for an extrusion command. CreateOffset narrows the
 * requested distance to float and wraps it in a single-value number provider. It passes that
 * provider, with the thread police, to Spacing.Stellate, and picks a mesh baker or a
 * polyline-array baker from the input's face support.
 */
using System;
using RMA.Rhino;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Properties;
using Weaverbird.Geometry.IWeshes.Other;
using Weaverbird.Threading;
using Weaverbird.Geometry.IWeshes.Facing;

namespace Weaverbird.Commands.Extrusion
{
    public sealed class StellateCommand : IExtrusionCommandBase
    {
        public StellateCommand() { }

        public override Guid CommandUUID()
        {
            return new Guid("{51E77A1E-16BC-8490-2267-E23433643ABC}");
        }

        /// <summary>
        /// Returns false, and CreateOffset accepts an offset type but does not pass it on to
        /// Spacing.Stellate.
        /// </summary>
        protected override bool NeedsType
        {
            get
            {
                return false;
            }
        }

        internal override IOnBakeable CreateOffset(IReadOnlyWesh<Wb3fPoint> self, double distance, EOffsetType offType, ThreadPolice police)
        {
            // Triangle-and-quad input bakes to a mesh; any other face support bakes to polylines
            // through the n-gon-aware factory.
            if (self.FaceSupport ==
                WeshFacesNgons.TrisAndQuads)
                return Spacing.Stellate<OnMeshBaker>(self, DistancingOperationSettings.Create<OnMeshBaker>(OnBakerFactory.Instance, new SingleFloatProvider((float)distance), police));
            else
                return Spacing.Stellate<OnPolylineArray>(self, DistancingOperationSettings.Create<OnPolylineArray>(OnNgonAwareFactory.Instance, new SingleFloatProvider((float)distance), police));
        }
    }
}

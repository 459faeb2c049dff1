/*
 * Thickens a selected wesh for an extrusion command. CreateOffset narrows the distance from double
 * to float and wraps it in a single-value provider. It passes that provider, with the chosen
 * offset type and the thread police, to Spacing.Thicken, and picks the baker type from the input's
 * face support.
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
    public sealed class ThickenCommand : IExtrusionCommandBase
    {
        public ThickenCommand() { }

        public override Guid CommandUUID()
        {
            return new Guid("{43c155e8-a4b6-fa53-9ed7-1f278d486e37}");
        }

        /// <summary>
        /// Unlike the stellate command, this one does not override NeedsType and forwards offType.
        /// Both branches use the DistancingOperationSettings.Create overload that takes an extra
        /// integer, here 1.
        /// </summary>
        internal override IOnBakeable CreateOffset(IReadOnlyWesh<Wb3fPoint> self, double distance, EOffsetType offType, ThreadPolice police)
        {
            // Only triangle-and-quad input is baked as a mesh; everything else becomes polylines.
            if (self.FaceSupport ==
                WeshFacesNgons.TrisAndQuads)
                return Spacing.Thicken<OnMeshBaker>(
                     self, offType, DistancingOperationSettings.Create<OnMeshBaker>(
                       OnBakerFactory.Instance, 1, new SingleFloatProvider((float)distance), police));
            else
                return Spacing.Thicken<OnPolylineArray>(
                     self, offType, DistancingOperationSettings.Create<OnPolylineArray>(
                       OnNgonAwareFactory.Instance, 1, new SingleFloatProvider((float)distance), police));

        }
    }
}

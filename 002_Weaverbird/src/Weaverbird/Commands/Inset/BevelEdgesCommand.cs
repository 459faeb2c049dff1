/*
 * Bevels the edges of a selected wesh. The inset base class supplies the wesh, the distance
 * provider, the inset type and the thread police, and BakeInset forwards them to
 * Movements.BevelEdges, always baking to a mesh.
 */
using System;
using RMA.Rhino;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Threading;

namespace Weaverbird.Commands.Inset
{
    public sealed class BevelEdgesCommand : IInsetCommandBase
    {
        public BevelEdgesCommand() { }

        public override Guid CommandUUID()
        {
            return new Guid("{777618D1-DF33-760E-7212-92C04C119976}");
        }

        internal override IOnBakeable BakeInset(IReadOnlyWesh<Wb3fPoint> self, INumberProvider number, EInsetType type, ThreadPolice police)
        {
            return Movements.BevelEdges<OnMeshBaker>(
                    self, type, DistancingOperationSettings.Create<OnMeshBaker>(
                                                 OnBakerFactory.Instance, number, police));
        }
    }
}

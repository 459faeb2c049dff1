/*
 * Applies the carpet inset to a selected wesh. BakeInset takes the distance provider and inset
 * type prepared by the inset base class and hands them, with the thread police, to
 * Movements.Carpet, baking the result as a mesh.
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
    public sealed class CarpetCommand : IInsetCommandBase
    {
        public CarpetCommand() { }

        public override Guid CommandUUID()
        {
            return new Guid("{3A6122C8-65CB-4c29-82f4-236CAA180253}");
        }

        internal override IOnBakeable BakeInset(IReadOnlyWesh<Wb3fPoint> self, INumberProvider number, EInsetType type, ThreadPolice police)
        {
            return Movements.Carpet<OnMeshBaker>(
                    self, type, DistancingOperationSettings.Create<OnMeshBaker>(
                                                 OnBakerFactory.Instance, number, police));
        }

    }
}

/*
 * Creates a dipyramid from a circle picked through the circle-solid base. The plane, the float
 * radius, the SolidSides setting and the bottom point go to WbStatic.WbDipyramid. The final flag
 * is true only when the SolidMethod setting equals 1.
 */
using System;
using RMA.OpenNURBS;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.Solids;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Properties;
using Weaverbird.Interchange;

namespace Weaverbird.Commands.Platonic
{
    public class DipyramidCommand : CircleSolidCommandBase
    {
        public DipyramidCommand() : base() { }

        public override Guid CommandUUID()
        {
            return new Guid("{3b9606d1-2ba2-4860-8653-8e40c72fcc8d}");
        }

        protected override ISolid CreateSolid(OnCircle circle, On3dPoint bottom)
        {
          return
            WbStatic.WbDipyramid(
              Support.Import(circle.plane),
              (float)circle.radius,
              PluginSettings.Instance.SolidSides,
              Support.ImportAsFloat(bottom),
              PluginSettings.Instance.SolidMethod == 1);
        }
    }
};

/*
 * Creates a pyramid from a circle picked through the circle-solid base. It passes the plane, the
 * float radius, the SolidSides setting and the bottom point to WbStatic.WbPyramid, with a flag
 * that is true only when SolidMethod is 1.
 */
using RMA.OpenNURBS;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.Solids;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Properties;
using System;
using Weaverbird.Interchange;

namespace Weaverbird.Commands.Platonic
{
    public class PyramidCommand : CircleSolidCommandBase
    {
        public PyramidCommand() : base() { }

        public override Guid CommandUUID()
        {
            return new Guid("{3b9606d1-2ba2-4860-8653-8e40c71fcc8d}");
        }

        protected override ISolid CreateSolid(OnCircle circle, On3dPoint bottom)
        {
            return WbStatic.WbPyramid(Support.Import(circle.plane), (float)circle.radius, PluginSettings.Instance.SolidSides, Support.ImportAsFloat(bottom), 
                PluginSettings.Instance.SolidMethod == 1);
        }
    }
};

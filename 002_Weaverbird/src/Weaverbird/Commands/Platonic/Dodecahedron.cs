/*
 * Holds three circle-solid commands. The dodecahedron and the icosahedron use only the circle's
 * plane and its radius as float, and both turn NeedsTop off. The prism also uses the SolidSides
 * setting, the bottom point and the SolidMethod == 1 flag, like the other n-sided solids.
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
    public class DodecahedronCommand : CircleSolidCommandBase
    {
        public DodecahedronCommand() : base() { }

        public override Guid CommandUUID()
        {
            return new Guid("{1414E78D-AD62-46B0-8262-68BC0D28451D}");
        }

        protected override ISolid CreateSolid(OnCircle circle, On3dPoint bottom)
        {
            return WbStatic.WbDodecahedron(Support.Import(circle.plane), (float)circle.radius);
        }

        protected override bool NeedsTop
        {
            get { return false; }
        }

        /// <summary>
        /// Only the dodecahedron overrides this, reporting false; the icosahedron keeps the
        /// inherited value.
        /// </summary>
        protected override bool ResultIsMesh
        {
            get
            {
                return false;
            }
        }
    }

    public class IcosahedronCommand : CircleSolidCommandBase
    {
        public IcosahedronCommand() : base() { }

        public override Guid CommandUUID()
        {
            return new Guid("{4F556D0C-0B5F-4123-A3D9-CE236EFE336F}");
        }

        protected override ISolid CreateSolid(OnCircle circle, On3dPoint bottom)
        {
            // The bottom point is not passed on here, which matches NeedsTop returning false.
            return WbStatic.WbIcosahedron(Support.Import(circle.plane), (float)circle.radius);
        }

        protected override bool NeedsTop
        {
            get { return false; }
        }
    }

    public class PrismCommand : CircleSolidCommandBase
    {
        public PrismCommand() : base() { }

        public override Guid CommandUUID()
        {
            // This GUID differs from the antiprism's only in its last character, and every command
            // needs a distinct one.
            return new Guid("{3b9606d2-2ba2-4860-8653-8e40c71fcc8d}");
        }

        protected override ISolid CreateSolid(OnCircle circle, On3dPoint bottom)
        {
          return WbStatic.WbPrism(
            Support.Import(circle.plane),
            (float)circle.radius,
            PluginSettings.Instance.SolidSides,
            Support.ImportAsFloat(bottom),
            PluginSettings.Instance.SolidMethod == 1);
        }
    }
};

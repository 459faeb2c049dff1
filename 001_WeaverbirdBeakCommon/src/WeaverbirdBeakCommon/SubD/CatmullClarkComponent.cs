/*
 * Runs Weaverbird's Catmull-Clark subdivision on the wesh and level that the ISubDBaseComponent
 * base supplies, returning one Mesh. The naked-edge mode is passed on to the operation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Weaverbird;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.CommonSupport;
using Grasshopper.Kernel.Data;

namespace WeaverbirdBeakCommon.SubD
{
    public sealed class CatmullClarkComponent : ISubDBaseComponent
    {
        public CatmullClarkComponent()
            : base("Catmull-Clark Subdivision", "wbCatmullClark",
                "Calculates the type of mesh-based recursive subdivision described by Edwin Catmull and Jim Clark, at first in their 1978 paper. The resulting mesh always consists of quad faces.")
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid( "4098ec7a-819a-4ced-9eee-86835d7e21c9" ); }
        }

        /// <summary>
        /// Tells the base class that this operation takes the naked-edge setting, which ExecuteOp
        /// forwards.
        /// </summary>
        protected override Boolean AreNakedEdgesTransformable
        {
            get { return true; }
        }

        protected override IEnumerable ExecuteOp( IGH_DataAccess DA, IReadOnlyWesh< Wb3fPoint > mesh, Int32 level, ENakedEdge naked )
        {
            // CommonFactory makes the result a Rhino Mesh. Support.Array wraps that single mesh so
            // it can be returned as the IEnumerable the base expects.
            return Support.Array( Weaverbird.Subdivisions.CatmullClark< Mesh >( mesh, OperationSettings.Create( CommonFactory.Instance, level, naked ) ) );
        }
    }
}

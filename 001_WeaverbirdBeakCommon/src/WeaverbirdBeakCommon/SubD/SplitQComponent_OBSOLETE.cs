/*
 * Applies Weaverbird's split-quads subdivision to a Rhino mesh through its own inputs rather than
 * the shared subdivision base. It reads a mesh, a level and a smooth-naked-edges flag, wraps the
 * mesh with Support.Wrap, and runs SplitQuads with CommonFactory so the result is a Mesh.
 * Exceptions from the operation are caught and shown as an error message on the component instead
 * of propagating. The component is hidden, and its GUID keeps definitions that already contain it
 * loadable.
 */
using System;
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
    public sealed class SplitQComponent_OBSOLETE : AWbComponent
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        public SplitQComponent_OBSOLETE()
            : base("Constant Quads Subdivision", "wbSplitQuads",
                "Calculates a all-quad and same-looking mesh, which is derived by adding a face for any edge to the original mesh.", "SubD")
        {
        }

        /// <summary>
        ///     Component Unique ID
        /// </summary>
        public override Guid ComponentGuid
        {
            // Saved definitions find this component by this GUID, so it must stay fixed while the
            // class exists.
            get { return new Guid( "4098ec72-899a-4cbd-9eee-8a835d4e21c6" ); }
        }

        public override GH_Exposure Exposure
        {
            // Hidden exposure keeps the component off the ribbon panels.
            get { return GH_Exposure.hidden; }
        }

        /// <summary>
        ///     Descritpion of the input parameters.
        /// </summary>
        /// <param name="pManager">Parameter Manager</param>
        protected override void RegisterInputParams( GH_Component.GH_InputParamManager pManager )
        {
            pManager.Register_MeshParam( "Mesh", "M", "The open or closed mesh to subdivide" );
            // The mesh is required. The level and smooth flag are optional and are registered with
            // defaults of 1 and false.
            pManager[ 0 ].Optional = false;
            pManager.Register_IntegerParam( "Level", "L", "The number of subdividing iterations for each face", 1 );
            pManager[ 1 ].Optional = true;
            pManager.Register_BooleanParam( "SmoothNakedEdges", "S", "When the value is true or not selected, the naked edges of any open mesh suppied will tend towards a spline. With false, naked edges will be kept coincident to the original ones", false );
            pManager[ 2 ].Optional = true;
        }

        /// <summary>
        ///     Output parameters description.
        /// </summary>
        /// <param name="pManager">Parameter Manager</param>
        protected override void RegisterOutputParams( GH_Component.GH_OutputParamManager pManager )
        {
            pManager.Register_MeshParam( "OutputMesh", "O", "The mesh after the subdividing process" );
        }

        protected override void SafeSolveInstance( IGH_DataAccess DA )
        {
            Mesh outerM = null;
            Int32 level = 0;
            Boolean smoothNaked = false;

            // The solve stops with no output if the mesh is missing or null, or if the level or
            // flag cannot be read.
            if (!DA.GetData( 0, ref outerM )) return;
            if (outerM == null) return;
            if (!DA.GetData( 1, ref level )) return;
            if (!DA.GetData( 2, ref smoothNaked )) return;

            try
            {
                // The Boolean flag becomes a crease definer through ICreaseDefiner.MakeOneOfType,
                // which serves as the naked-edge setting for the operation.
                Mesh m = Weaverbird.Subdivisions.SplitQuads<Mesh>( Support.Wrap( outerM ),
                                        OperationSettings.Create( CommonFactory.Instance, level, ICreaseDefiner.MakeOneOfType( smoothNaked ) ) );

                DA.SetData( 0, m );
            }
            catch (Exception ex)
            {
                // The message joins the exception type name and its text, for example
                // "ArgumentException: text".
                AddRuntimeMessage( GH_RuntimeMessageLevel.Error,
                                   String.Format( "{0}: {1}", ex.GetType().Name, ex.Message ) );
            }
        }
    }
}

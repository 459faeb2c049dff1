/*
 * Opens a mesh inspector report and defines an offset command family driven by plugin settings.
 * WbPropertiesCommand asks for one mesh, wraps it and reads its topology, then builds an HTML page
 * with chained HtmlWriter calls and shows it in an HtmlVisualizer. IExtrusionCommandBase adds
 * Distance and Offset options that write straight into PluginSettings. When a mesh is baked, it
 * reads those same settings back and passes them to the abstract CreateOffset. OffsetCommand
 * implements CreateOffset and picks a mesh baker or an n-gon aware polyline baker from the face
 * layout of the input.
 */
using System;
using System.Resources;
using Weaverbird.Experience;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Extensions;
using Weaverbird.DotNetSdkSupport;
using System.Windows.Forms;
using RMA.OpenNURBS;
using RMA.Rhino;
using Support = Weaverbird.DotNetSdkSupport.Support;
namespace Weaverbird.Commands.Extras {
    /// <summary>
    /// Read-only command: it changes nothing in the document and only displays a report about the
    /// selected mesh.
    /// </summary>
    public sealed class WbPropertiesCommand : WbCommandBase {
        public WbPropertiesCommand() {
        }

       public override Guid CommandUUID()
		{
			return new Guid("{51416627-65eb-4c29-82f4-236caa180655}");
        }

        /// <summary>
        /// Each early exit returns a failure prompt with a reason. The report is only built once
        /// the mesh, its concrete OnMesh form and a valid topology are all available.
        /// </summary>
        internal override IRhinoCommand.result ExecuteCommand(IRhinoCommandContext context) {
            MRhinoGetObject selector = new MRhinoGetObject();
            selector.SetCommandPrompt("Please select a mesh");
            selector.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object);
            selector.GetObjects(1);

            // Any result other than success, including a cancel, ends the command before any
            // selected object is read.
            if (selector.CommandResult() != IRhinoCommand.result.success)
            {
                return WbPrompt.Failure(this.EnglishCommandName(), "no mesh selected");
            }

            MRhinoObjRef obj = selector.Object(0);
            IOnMesh meshGeo = obj.Mesh();
            if (obj != null && meshGeo != null) {
                // The topology is taken from the concrete OnMesh, so another IOnMesh
                // implementation stops the command here.
                OnMesh onMesh = meshGeo as OnMesh;
                if (onMesh == null)
                {
                    return WbPrompt.Failure(this.EnglishCommandName(), "cannot transform to OnMesh");
                }
                OnMeshWesh onMeshShadow = Support.WrapMeshGeometry(meshGeo);
                // IsClosed.Value is read further down, so the closed state is set or computed here
                // first.
                onMeshShadow.SetOrComputeIsClosed(null);

				IOnMeshTopology meshTopo = onMesh.Topology();
				if (meshTopo == null)
                {
                    return WbPrompt.Failure(this.EnglishCommandName(), "cannot create Topology()");
                }
                if (meshTopo.IsValid() == false)
                {
                    return WbPrompt.Failure(this.EnglishCommandName(), "no valid topology");
                }
				meshTopo.SortVertexEdges();            
                var helper = new Weaverbird.Experience.HtmlVisualizer();
                // HtmlWriter keeps a stack of open tags: each AddOpenTag must be matched by one
                // CloseLastTag. AddClosedTag writes a complete element, and the chained calls
                // return the same writer.
                var info = new HtmlWriter(EnglishCommandName(), null, HtmlCss.Standard, null);
                info.AddOpenTag("body", "scroll=\"auto\"");
                info.AddClosedTag("div", "class=\"small\"", "Mesh Inspector");
                info.AddClosedTag("h3", string.Empty, info.Title);
                // The em element is written inside the opened div, and the following CloseLastTag
                // closes that div, not the em.
                info.AddOpenTag("div", "class=\"medium\"").AddClosedTag(
                    "em", null, meshGeo.IsClosed() ? "Closed" : "Open").AddLine(" mesh with these properties:")
                    .CloseLastTag();
                info.AddLine().AddClosedTag("hr").AddLine();
				info.AddClosedTag("div", @"class=""small""", "Topology");
				info.AddOpenTag("table", "border=0 cellspacing=1 cellpadding=2");
				// The rows in this table use topology counts, where welded corners count once. The
				// second table uses the raw point count of the geometry for comparison.
				info.AddOpenTag("tr")
					.AddClosedTag("td", @"valign=""top"" class=""medium""", meshTopo.TopVertexCount().ToString())
					.AddClosedTag("td", @"class=""mPale""", @"vertices.<br/><span class=""ultrasmall"">Vertices are corner connections of the geometry</span>")
					.CloseLastTag();
				info.AddOpenTag("tr")
					.AddClosedTag("td", @"valign=""top"" class=""medium""", meshGeo.TriangleCount().ToString())
                    .AddClosedTag("td", @"class=""mPale""", "+ triangles,<br/><span class=\"ultrasmall\">Triangles are polygons of three edges</span>")
					.CloseLastTag();
				info.AddOpenTag("tr")
					.AddClosedTag("td", @"valign=""top"" class=""medium""", meshGeo.QuadCount().ToString())
					.AddClosedTag("td", @"class=""mPale""", @"+ quads,<br/><span class=""ultrasmall"">Quadrilaterals are polygons of four edges</span>")
					.CloseLastTag();
                // The faces value comes from the topology face count, not from adding the two
                // geometry counts above it.
                info.AddOpenTag("tr")
					.AddClosedTag("td", @"valign=""top"" class=""medium""", meshTopo.TopFaceCount().ToString())
					.AddClosedTag("td", @"class=""mPale""", @"= faces.<br/><span class=""ultrasmall"">Sum of triangles and quads</span>")
                    .CloseLastTag(); ;
                info.AddOpenTag("tr")
					.AddClosedTag("td", @"valign=""top"" class=""medium""", meshTopo.TopEdgeCount().ToString())
					.AddClosedTag("td", @"class=""mPale""", @"edges.<br/><span class=""ultrasmall"">Segments joining always two vertices</span>")
                    .CloseLastTag();
                info.CloseLastTag();
                info.AddLine().AddClosedTag("hr").AddLine();
                info.AddClosedTag("div", "class=\"small\"", "General");
                info.AddClosedTag("div", "class=\"medium\"", "This mesh is " + (meshGeo.IsManifold(false) ? "2-manifold" : "non-manifold") + ".");
                info.AddLine().AddClosedTag("hr").AddLine();
				info.AddClosedTag("div", @"class=""small""", "Underlying Mesh type");
				info.AddOpenTag("table", "border=0 cellspacing=1 cellpadding=2");
				info.AddOpenTag("tr")
					.AddClosedTag("td", @"valign=""top"" class=""medium""", meshGeo.VertexCount().ToString())
					.AddClosedTag("td", @"class=""mPale""", @"points.<br/><span class=""ultrasmall"">Points store locations. If a point is repeated, the vertex is unwelded</span>")
					.CloseLastTag();
				// Counts sides per face, so a shared edge is counted once for each face using it.
				// For example, 2 triangles and 1 quad give 2*3 + 1*4 = 10.
				info.AddOpenTag("tr")
					.AddClosedTag("td", @"valign=""top"" class=""medium""", ( meshGeo.TriangleCount() * 3 + meshGeo.QuadCount() * 4).ToString() )
					.AddClosedTag("td", @"class=""mPale""", @"polygon segments.<br/><span class=""ultrasmall"">Polygon segments are always 3 in a triangle and 4 in a quad. Edges can count double.</span>")
                    .CloseLastTag(); ;
                info.CloseLastTag();
                info.AddLine().AddClosedTag("hr").AddLine();
                info.AddClosedTag("div", "class=\"small\"", "Physical properties");
				info.AddOpenTag("table", "border=0 cellspacing=1 cellpadding=2");
				// The unit label is the active document's unit system name followed by a
				// superscript 2.
				info.AddOpenTag("tr")
					.AddClosedTag("td", @"valign=""top"" class=""medium""", ( onMeshShadow.GetArea()).ToString() )
					.AddClosedTag("td", @"class=""mPale""", RhUtil.RhinoApp().ActiveDoc().UnitSystem().ToString() + "<sup>2</sup>" +
							@"<br/><span class=""ultrasmall"">Area expressed in square units</span>")
					.CloseLastTag();

                // The volume is read even for open meshes because the suggestions below also test
                // its sign.
                float volume = onMeshShadow.GetVolume();
                // Only closed meshes get a volume row. A positive volume is printed as is, while a
                // zero or negative one is negated and marked as flipped, so -12.5 shows as 12.5.
                if (onMeshShadow.IsClosed.Value)
                {
                    if (volume > 0)
                    {
                        info.AddOpenTag("tr")
                            .AddClosedTag("td", @"valign=""top"" class=""medium""", (onMeshShadow.GetVolume()).ToString())
                            .AddClosedTag("td", @"class=""mPale""", RhUtil.RhinoApp().ActiveDoc().UnitSystem().ToString() + "<sup>3</sup>" +
                                    @"<br/><span class=""ultrasmall"">Volume expressed in cubic units</span>")
                            .CloseLastTag();
                    }
                    else
                    {
                        info.AddOpenTag("tr")
                            .AddClosedTag("td", @"valign=""top"" class=""medium""", (-volume).ToString())
                            .AddClosedTag("td", @"class=""mPale""", RhUtil.RhinoApp().ActiveDoc().UnitSystem().ToString() + "<sup>3</sup>" +
                                    @"<br/><span class=""ultrasmall"">Volume expressed in cubic units. This object is flipped</span>")
                            .CloseLastTag();
                    }
                }
                // Closes the physical properties table that was opened before the area row.
                info.CloseLastTag();
                info.AddLine().AddClosedTag("hr").AddLine();
                info.AddClosedTag("div", "class=\"small\"", "Suggestions");
                // Set by each suggestion that is added. If none were added, a single reassuring
                // entry is written instead.
                bool somethingRetarded = false;
                info.AddOpenTag("ul", "class=\"mPale\" style=\"padding-top: 0; margin-top: 0;\"");
                if (volume < 0)
                {
                    info.AddClosedTag("li", "class=\"medium\"", "Flip this mesh to make it concave.");
                    somethingRetarded = true;
                }
                // Fewer topological vertices than points means some points share a position. For
                // example, a cube with 24 points but 8 vertices triggers the weld suggestion.
                if (meshTopo.TopVertexCount() < meshGeo.VertexCount())
                {
                    info.AddClosedTag("li", "class=\"medium\"", "Weld this mesh so that the number of vertices equals the number of points.");
                    somethingRetarded = true;
                }
                if (!somethingRetarded)
                {
                    info.AddClosedTag("li", "class=\"medium\"", "Everything is fine.");
                }
                info.CloseLastTag();
                // These two closes end the list and then the body opened at the start of the
                // report.
                info.CloseLastTag();
                helper.DocumentText = info.ToString();
                helper.Show();
                return IRhinoCommand.result.success;
            }
            // Reached when the selected reference yields no mesh geometry.
            return WbPrompt.Failure(this.EnglishCommandName(), "cannot extract mesh");
        }
    }
}

namespace Weaverbird.Commands.Extrusion
{
    /// <summary>
    /// Subclasses supply only CreateOffset. Option handling and the read of the distance and type
    /// settings at bake time live here.
    /// </summary>
    public abstract class IExtrusionCommandBase : WeshBasedCommandBase
    {
        public IExtrusionCommandBase() : base(false)
        {
        }

        internal override IOnBakeable BakeMesh(IReadOnlyWesh<Wb3fPoint> wesh, int level, ENakedEdge nakedEdge, Weaverbird.Threading.ThreadPolice police)
        {
            // Only the Undefined naked-edge mode is accepted; any other value throws.
            if (nakedEdge != ENakedEdge.Undefined)
            {
                throw new ArgumentException("The need to have to smooth naked edges is unexpected");
            }
            // Reads the settings at bake time, so the most recent option values apply. The stored
            // offset type is an int and is cast back to the enum here.
            return CreateOffset(wesh, Weaverbird.Properties.PluginSettings.Instance.OffsetSize,
                    (EOffsetType)Weaverbird.Properties.PluginSettings.Instance.OffsetType, police);
        }

        /// <summary>
        /// Receives the distance in document units and the chosen offset type, and returns the
        /// bakeable result for the wesh.
        /// </summary>
        internal abstract IOnBakeable CreateOffset(IReadOnlyWesh<Wb3fPoint> wesh, double distance, EOffsetType offsetType, Weaverbird.Threading.ThreadPolice police);
        protected override int MaximumAbsoluteSubDLevel
        {
            get { return 1; }
        }

        /// <summary>
        /// Do we need to have an offset type?
        /// </summary>
        protected virtual bool NeedsType
        {
            get { return true; }
        }

        // The option UI in the front
        private int m_offsetOption;
        /// <summary>
        /// These indices are returned when the options are registered and are compared in
        /// ChangeOptions to tell which option the user changed.
        /// </summary>
        private int m_useInsetType;
        private MRhinoCommandOptionValue[] m_insetType;

        protected override void AddOptions(MRhinoGetObject getter)
        {
            base.AddOptions(getter);
            // The number option is bounded by the float range because ChangeOptions stores the
            // entered value as a float.
            m_offsetOption = getter.AddCommandOptionNumber(new MRhinoCommandOptionName("Distance"),
                new MRhinoGet.DoubleOption(Weaverbird.Properties.PluginSettings.Instance.OffsetSize),
                "Please insert the distance for the offset", false, Single.MinValue, Single.MaxValue, 1);
            // The type list is only added when NeedsType is true. ChangeOptions repeats that check
            // so the unset default index 0 is never matched.
            if (NeedsType)
            {
                m_insetType = WbCommandBase.GetOptionValues<EOffsetType>();
                m_useInsetType = getter.AddCommandOptionList(new MRhinoCommandOptionName("Offset"), m_insetType,
                                                       Weaverbird.Properties.PluginSettings.Instance.OffsetType);
            }            
        }

        protected override void ChangeOptions(MRhinoGetObject getter, int index)
        {
            base.ChangeOptions(getter, index);
            if (index == m_offsetOption)
            {
                // The double entered by the user is narrowed to float before it is stored.
                Weaverbird.Properties.PluginSettings.Instance.OffsetSize = (float)getter.Number();
            }
            else if (NeedsType && index == m_useInsetType)
            {
                // The list position is stored as an int and cast back to EOffsetType in BakeMesh,
                // so list positions must line up with the enum values.
                Weaverbird.Properties.PluginSettings.Instance.OffsetType = getter.Option().m_list_option_current;
            }

        }
    }

    public sealed class OffsetCommand : IExtrusionCommandBase
    {
        public OffsetCommand()
            
        {
        }

		public override Guid CommandUUID()
		{
			return new Guid("{02F7BC89-8417-C3BA-5C17-EF34333430B0}");
		}

		/// <summary>
		/// Both branches pass level 1 and wrap the distance in a single-value float provider. Only
		/// the result type and the factory differ.
		/// </summary>
		internal override IOnBakeable CreateOffset(IReadOnlyWesh<Wb3fPoint> wesh, double distance, EOffsetType offsetType, Weaverbird.Threading.ThreadPolice police)
		{
            // Triangle-and-quad meshes are baked as a mesh; other face layouts are baked as polyline
            // arrays with an n-gon aware factory.
            if (wesh.FaceSupport == WeshFacesNgons.TrisAndQuads)
            {
                return Spacing.Offset<Weaverbird.DotNetSdkSupport.OnMeshBaker>(wesh, offsetType,
                            DistancingOperationSettings.Create<Weaverbird.DotNetSdkSupport.OnMeshBaker>(
                            Weaverbird.DotNetSdkSupport.OnBakerFactory.Instance, 1, new Weaverbird.Numbers.SingleFloatProvider((float)distance), police
                            ));
            }
            else
            {
                return Spacing.Offset<Weaverbird.DotNetSdkSupport.OnPolylineArray>(wesh, offsetType,
                                     DistancingOperationSettings.Create<Weaverbird.DotNetSdkSupport.OnPolylineArray>(
                                     Weaverbird.DotNetSdkSupport.OnNgonAwareFactory.Instance, 1, new Weaverbird.Numbers.SingleFloatProvider((float)distance), police
                                     ));
            }
		}
    }
}

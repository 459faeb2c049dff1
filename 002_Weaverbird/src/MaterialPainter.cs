/*
 * Paints a set of items over Rhino viewports in one fixed color through a display conduit. The
 * constructor builds a semi-transparent material from the color, keeps the same color as a packed
 * 32-bit value, and enables the conduit last. On each redraw the conduit hands every channel to
 * Draw. Draw either widens the scene bounding box or draws every stored item as wires, shaded, or
 * both, depending on the display mode. Nothing is drawn while no bounding box is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using RMA.OpenNURBS;
using RMA.Rhino;
using Weaverbird.Experience;

/// <summary>
/// Draws the objects with a material.
/// </summary>
internal class MaterialPainter
{
    #region nested type: ObjectDisplayConduit

    /// <summary>
    /// Forwards each conduit call to the owning painter's Draw, so the painter holds all drawing
    /// state.
    /// </summary>
    private sealed class PainterConduit : MRhinoDisplayConduit
    {
        #region Member Variables

        private readonly MaterialPainter _painter;

        #endregion

        #region Constructors

        public PainterConduit(MaterialPainter _painter, MSupportChannels support, bool enable)
            : base(support, enable)
        {
            this._painter = _painter;
        }

        #endregion

        #region Public Methods
        #region IRhinoDisplayConduit Members

        /// <summary>
        /// Exposes the protected channel attributes so Draw can extend m_BoundingBox during the
        /// bounding-box pass.
        /// </summary>
        public MChannelAttributes ChannelAttributes
        {
            get
            {
                return this.m_pChannelAttrs;
            }
        }

        public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint channel, ref bool terminate)
        {
            try
            {
                return this._painter.Draw(ref pipeline, channel, ref terminate);
            }
            catch (Exception ex)
            {
                // Errors are logged under the base exception's type name and then reported as
                // handled with true, so a failure in Draw does not escape into the display
                // pipeline.
                WbLog.Instance.Add(ex.GetBaseException().GetType().FullName, ex.ToString());
                return true;
            }
        }

        #endregion
        #endregion
    }

    #endregion

    #region Member Variables

    private OnBoundingBox _boundingBox;
    private OnColor _boundingboxdrawing_OnColor;
    private PainterConduit _conduit;
    private OnColor _measurementOnColor;
    private MDisplayPipelineMaterial _measurementMaterial;
    private Dictionary<Guid, PaintedItem> _measurementData;
    private uint _uintColor;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the Painter class.
    /// </summary>
    public unsafe MaterialPainter(Color color)
    {
        try
        {
            // Subscribes only to the bounding-box and post-draw-objects channels; false keeps the
            // conduit off until Enable at the end, after the material exists.
            this._conduit = new PainterConduit(this, new MSupportChannels((MSupportChannels.SC_CALCBOUNDINGBOX | MSupportChannels.SC_POSTDRAWOBJECTS)), false);
            this._measurementData = new Dictionary<Guid, PaintedItem>();
            this._measurementOnColor = OnColor.FromColor(color);
            // Reinterprets the first four bytes of the native OnColor as a uint; DrawWires takes
            // the wire color in this packed form.
            this._uintColor = *((uint*)(((IntPtr)this._measurementOnColor.InternalPointer).ToPointer()));
            this._boundingboxdrawing_OnColor = new OnColor(0, 0, 0);

            this._measurementMaterial = new MDisplayPipelineMaterial();
            this._measurementMaterial.m_FrontMaterial.m_ambient = OnColor.FromColor(Color.Black);
            // Diffuse carries the requested color, while transparency 0.4 lets geometry behind the
            // painted items show through.
            this._measurementMaterial.m_FrontMaterial.m_diffuse = this._measurementOnColor;
            this._measurementMaterial.m_FrontMaterial.m_emission = OnColor.FromColor(Color.Black);
            this._measurementMaterial.m_FrontMaterial.m_index_of_refraction = 1;
            this._measurementMaterial.m_FrontMaterial.m_reflection = OnColor.FromColor(Color.White);
            this._measurementMaterial.m_FrontMaterial.m_shine = 5.1;
            this._measurementMaterial.m_FrontMaterial.m_specular = OnColor.FromColor(Color.White);
            this._measurementMaterial.m_FrontMaterial.m_transparency = 0.4;
            this._measurementMaterial.m_FrontMaterial.m_transparent = OnColor.FromColor(Color.Gray);
            this._measurementMaterial.m_FrontMaterial.m_bFlatShaded = false;

            this._conduit.Enable();
        }
        catch (Exception e)
        {
            // Any failure is logged and swallowed, so construction never throws; fields after the
            // failing step stay null.
            WbLog.Instance.Add(e);
        }
    }

    #endregion

    private bool Draw(ref RMA.Rhino.MRhinoDisplayPipeline pipeline, uint channel, ref bool terminate)
    {
        if (this._boundingBox == null) //Discriminate because if there is no measurement there is no boundingbox
            return true;
        if (channel == MSupportChannels.SC_CALCBOUNDINGBOX)
        {
            // Unions the stored box into the pipeline's box so the view's bounds include the
            // painted items.
            this._conduit.ChannelAttributes.m_BoundingBox.Union(_boundingBox);
        }
        else if (channel == MSupportChannels.SC_POSTDRAWOBJECTS)
        {
            var viewport = pipeline.GetRhinoVP();
            // Wireframe mode gets wires only, shaded mode gets wires plus the shaded material, and
            // any other mode gets the shaded material only.
            if (viewport.DisplayMode() == IOn.display_mode.wireframe_display)
            {
                foreach (var data in this._measurementData.Values)
                {
                    data.DrawWires(pipeline, this._uintColor);
                }
            }
            else if (viewport.DisplayMode() == IOn.display_mode.shaded_display)
            {
                foreach (var data in this._measurementData.Values)
                {
                    data.DrawWires(pipeline, this._uintColor);
                    data.DrawShaded(pipeline, this._measurementMaterial);
                }
            }
            else
            {
                foreach (var data in this._measurementData.Values)
                {
                    data.DrawShaded(pipeline, this._measurementMaterial);
                }
            }
        }

        return true;
    }
}

/*
 * Lets the user pick a solid's height, either as a point on the line from a plane's origin along
 * its z axis or as a typed number, while previewing the solid and a base circle. Setting Solid
 * tessellates it into a mesh with the plugin's fill setting and swaps it in under a lock, so the
 * preview draws either the old mesh or the new one. During dragging, DynamicDraw temporarily
 * shears the viewport's model transform by the cursor's offset from the origin and draws the mesh
 * wireframe. It then restores the transform and draws the circle unsheared.
 */
using System;
using RMA.Rhino;
using RMA.OpenNURBS;
using Weaverbird;
using Weaverbird.Properties;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Geometry.Solids;

internal class SolidHeightPicker : MRhinoGetPoint
{
    #region Member Variables

    /// <summary>
    /// Scratch vectors reused across calls; DynamicDraw resets all three on every call.
    /// </summary>
    On3dVector v_x, v_y, v_t;
    OnXform modelXform;
    protected ISolid currentSolid;
    object lockobj;
    OnMesh mesh;
    OnCircle circle;
    IOn3dPoint center;
    IOnPlane plane;
    #endregion

    #region Constructors

    public SolidHeightPicker(ISolid solid, IOnPlane pl, double radius)
    {
        this.lockobj = new object();
        modelXform = new OnXform();
        v_x = new On3dVector(1, 0, 0); v_y = new On3dVector(0, 1, 0); v_t = new On3dVector();
        this.Solid = solid;
        this.AcceptNumber(true);
        this.SetCommandPrompt("Please pick the height of the solid");
        this.SetBasePoint(pl.origin, true);
        this.Constrain(pl.origin, new On3dPoint(pl.origin) + pl.zaxis);
        this.plane = pl;
        this.center = pl.origin;
        this.circle = new OnCircle(pl, radius);
    }

    #region Data

    public ISolid Solid
    {
        set
        {
            this.currentSolid = value;
            var m = Support.Export(this.currentSolid.MakeWesh(), (ETessellation)PluginSettings.Instance.TessellationFill, ETessellationApplyTo.AllFaces);
            lock (this.lockobj)
            {
                this.mesh = m;
            }
        }
    }

    #endregion

    #endregion

    #region Overriden Methods

    public override void DynamicDraw(IntPtr hdc, MRhinoViewport viewport, IOn3dPoint pt)
    {
        try
        {
            viewport.GetModelXform(ref this.modelXform);
            var prevvxform = new OnXform();
            v_x.Set(1, 0, 0);
            v_y.Set(0, 1, 0);
            v_t.Set(pt.x - this.center.x, pt.y - this.center.y, pt.z - this.center.z);
            prevvxform.Identity();
            // The shear keeps x and y and maps the z axis to v_t, so a vertex at (x, y, z) lands
            // at (x, y, 0) plus z times v_t; with the cursor 5 units above the center, v_t is (0,
            // 0, 5) and a vertex at z = 1 is drawn at z = 5.
            prevvxform.Shear(OnPlane.World_xy, v_x, v_y, v_t);
            var _previousxform = this.modelXform * prevvxform;
            viewport.SetModelXform(_previousxform);
            lock (this.lockobj)
            {
                switch (viewport.View().m_display_mode)
                {
                    case IOn.display_mode.shaded_display:
                        viewport.DrawWireframeMesh(this.mesh, false);
                        break;
                    case IOn.display_mode.renderpreview_display:
                        viewport.DrawWireframeMesh(this.mesh, false);
                        break;
                    default:
                        viewport.DrawWireframeMesh(this.mesh, false);
                        break;
                }
            }
            // The transform is restored before the circle is drawn, so the circle appears in the
            // unsheared model space.
            viewport.SetModelXform(modelXform);
            _previousxform.Dispose(); prevvxform.Dispose();
            viewport.DrawCircle(this.circle);
        }
        catch (Exception ex)
        {
            RMA.Rhino.RhUtil.RhinoApp().Print(string.Format
                ("{0} ({1}). {2}", ex.Message, ex.GetType().Name, ex.InnerException == null ? "" : ex.InnerException.Message));
        }
        // Runs after the preview whether or not drawing threw, since errors are only printed to
        // the command line.
        base.DynamicDraw(hdc, viewport, pt);
    }
    #endregion
}

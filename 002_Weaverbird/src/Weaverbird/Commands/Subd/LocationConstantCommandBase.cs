/*
 * Base for subdivision commands that can keep results on a picked brep, surface or mesh and, where
 * supported, align open borders to it. The KeepOnSrf toggle opens a picker and stores the chosen
 * object's id. PullingBrepMesh turns that id back into a pullable wrapper whenever a subclass
 * bakes. ExecuteCommand resets Align before the base run, and ChangeOptions may then set it from a
 * follow-up prompt.
 */
using RMA.Rhino;
using RMA.OpenNURBS;
using System;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Numbers;
using Weaverbird.Threading;
using Weaverbird.Geometry.SelectablesContainers;
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry.IWeshes.Other;
using Weaverbird.Properties;
using Weaverbird.Geometry.IWeshes.Wb3fAsMono;

namespace Weaverbird.Commands.Subd
{
  public abstract class LocationConstantCommandBase :
      WeshBasedCommandBase
  {
    /// <summary>
    /// When this is false, both Align accessors throw NotSupportedException and ChangeOptions skips
    /// the alignment prompt.
    /// </summary>
    protected abstract bool SupportsAlign { get; }
    /// <summary>
    /// Static, so every command deriving from this class shares one pulling object. The id persists
    /// across runs until its object disappears or a pick is cancelled.
    /// </summary>
    private static Guid pullingObjectId = Guid.Empty;
    private int keepOnSurfaceOptionIndex;
    /// <summary>
    /// Starts null so that reading Align before ExecuteCommand sets it fails loudly rather than
    /// quietly returning false.
    /// </summary>
    private bool? alignState = null;

    public LocationConstantCommandBase() : base() { }
    public LocationConstantCommandBase(bool supportsSmooth) : base(supportsSmooth) { }

    protected bool Align
    {
      get
      {
        if (!this.SupportsAlign)
          throw new NotSupportedException("Align not supported.");
        if (!this.alignState.HasValue)
          throw new System.InvalidOperationException(
                                                        "This operation was supposed to have an alignment state but none was provided.");
        return this.alignState.Value;
      }
      set
      {
        if (!this.SupportsAlign)
          throw new NotSupportedException("Align not supported.");
        this.alignState = value;
      }
    }

    /// <summary>
    /// Looks the id up in the active document on every read. It returns null when no id is set, and
    /// it also returns null after clearing the id when the object is gone. Breps and meshes are
    /// wrapped directly, surfaces go through their brep form, and any other geometry throws.
    /// </summary>
    public IPointPullable PullingBrepMesh
    {
      get
      {
        if (pullingObjectId == Guid.Empty)
          return null;

        MRhinoObject obj = RhUtil.RhinoApp().ActiveDoc()
                                     .LookupObject(pullingObjectId);
        if (obj == null)
        {
          pullingObjectId = Guid.Empty;
          return null;
        }

        IOnGeometry brepz = obj.Geometry();

        if (brepz.IsKindOf(OnBrep.m_ON_Brep_class_id))
          return
            Support.Wrap(OnBrep.ConstCast(brepz));

        if (brepz.IsKindOf(OnSurface.m_ON_Surface_class_id))
        {
          IOnSurface srf = OnSurface.ConstCast(brepz);

          return Support.Wrap(srf.BrepForm());
        }

        if (brepz.IsKindOf(OnMesh.m_ON_Mesh_class_id))
        {
          IOnMesh msh = OnMesh.ConstCast(brepz);

          return Support.WrapMeshGeometry(msh);
        }

        throw new ApplicationException("Geometry type is unhandled");
      }
    }

    internal override IRhinoCommand.result ExecuteCommand(IRhinoCommandContext ctx)
    {
      // Resetting here keeps an earlier run's alignment from carrying over, and it gives the Align
      // getter a value when BakeMesh reads it.
      if (this.SupportsAlign)
        this.Align = false;

      IRhinoCommand.result res = base.ExecuteCommand(ctx);

      return res;
    }

    protected override void AddOptions(MRhinoGetObject go)
    {
      base.AddOptions(go);
      // The toggle starts at Yes only while a pulling object can still be found.
      this.keepOnSurfaceOptionIndex =
          go.AddCommandOptionToggle(new MRhinoCommandOptionName("KeepOnSrf"),
                                         new MRhinoCommandOptionValue("No"),
                                         new MRhinoCommandOptionValue("Yes"), PullingBrepMesh != null);
    }

    protected override void ChangeOptions(MRhinoGetObject go, int index)
    {
      base.ChangeOptions(go, index);
      // Any click on this toggle reopens the picker, whichever value was chosen.
      if (this.keepOnSurfaceOptionIndex == index)
      {
        bool isOpen = false;

        #region Pick up a Brep/Mesh
        using (MRhinoGetObject gs = new MRhinoGetObject())
        {
          gs.SetCommandPrompt("Please select a brep that pulls after each subdivision");
          gs.SetGeometryFilter(
              IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_filter |
              IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object
              | IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object);
          // Only the first picked object is kept. A cancelled or failed pick clears the stored id,
          // which turns pulling off.
          if (gs.GetObjects(1, -1) == IRhinoGet.result.@object)
          {
            MRhinoObjRef selected = gs.Object(0);
            if (selected != null)
            {
              pullingObjectId = selected.m_uuid;
              // A mesh counts as open when it is not closed; any other pick counts as open when
              // its brep is not solid.
              if (OnUtil.ObjectType(selected.m_geometry_type) == IOn.object_type.mesh_object)
                isOpen = !selected.Mesh().IsClosed();
              else
                isOpen = !selected.Brep().IsSolid();
            }
          }
          else
            pullingObjectId = Guid.Empty;
        }
        #endregion
        if (this.SupportsAlign)
          if ((isOpen) && (pullingObjectId != Guid.Empty))
            #region We need to ask if we should set alignment to the brep or not
          {
            using (MRhinoGetOption gets = new MRhinoGetOption())
            {
              gets.SetCommandPrompt("The pubbling object is open. Try keeping borders aligned? <Yes>");
              int def =
                  CommandOptionExtensions.AddCommandOption(gets, "No");
              CommandOptionExtensions.AddCommandOption(gets, "Yes");

              // Picking No sets Align to false and Yes sets it to true. Any other result, such as
              // pressing Enter, also sets it to true, matching the <Yes> shown in the prompt.
              if (gets.GetOption() == IRhinoGet.result.option)
              {
                IRhinoCommandOption wasSelected = gets.Option();
                if (def == wasSelected.m_option_index)
                  this.Align = false;
                else
                  this.Align = true;
              }
              else
                this.Align = true;
            }
          }
            #endregion
      }

    }
  }
}

/*
 * Turns Rhino document and command events into typed callbacks, split by geometry kind. A single
 * instance is built by the static constructor. Its constructor creates a nested MRhinoEventWatcher
 * that registers and enables itself at once, so events flow from the first use of the type. Each
 * watcher override classifies the object's geometry as mesh or curve and calls the matching
 * protected On* method. That method invokes its delegate field only when one is set, and the
 * override then always calls the base handler. Objects of other geometry types go only to the base
 * handler.
 */
using System;
using RMA.Rhino;
using RMA.OpenNURBS;
using Weaverbird.RhinoIntegration;
using Weaverbird.Experience;

internal class RhinoEventHub
{
    private static readonly RhinoEventHub instance;

    private RhinoEventHub.RhinoEventWatcher watcher;
	/// <summary>
	/// These fields are null until assigned; each On* method checks its field before invoking it,
	/// so an unassigned event is ignored.
	/// </summary>
	private AddObjEventHandler addCurve;
	private AddObjEventHandler addMesh;
	private BeginningCommandEventHandler beginningCommand;
	private DeleteObjEventHandler deleteCurve;
	private DeleteObjEventHandler deleteMesh;
	private LeavingCommandEventHandler leavingCommand;
	private ReplaceObjEventHandler replaceCurve;
	private ReplaceObjEventHandler replaceMesh;
	private UndeleteObjEventHandler undeleteCurve;
	private UndeleteObjEventHandler undeleteMesh;

	static RhinoEventHub()
	{
        RhinoEventHub.instance = new RhinoEventHub();
	}

    protected RhinoEventHub()
	{
		this.watcher = new RhinoEventHub.RhinoEventWatcher(this);
	}

    protected virtual void OnAddCurve(MRhinoDoc doc, MRhinoObject newObject)
	{
		if (this.addCurve != null)
		{
			this.addCurve(doc, newObject);
		}
	}

    protected virtual void OnAddMesh(MRhinoDoc doc, MRhinoObject newObject)
	{
		if (this.addMesh != null)
		{
			this.addMesh(doc, newObject);
		}
	}

	protected virtual void OnBeginningCommand(IRhinoCommand command, IRhinoCommandContext context)
	{
		if (this.beginningCommand != null)
		{
			this.beginningCommand(command, context);
		}
	}

    protected virtual void OnDeleteCurve(MRhinoDoc doc, MRhinoObject oldObject)
	{
		if (this.deleteCurve != null)
		{
			this.deleteCurve(doc, oldObject);
		}
	}

    protected virtual void OnDeleteMesh(MRhinoDoc doc, MRhinoObject oldObject)
	{
		if (this.deleteMesh != null)
		{
			this.deleteMesh(doc, oldObject);
		}
	}

	protected virtual void OnLeavingCommand(IRhinoCommand command, IRhinoCommandContext context, IRhinoCommand.result rc)
	{
		if (this.leavingCommand != null)
		{
			this.leavingCommand(command, context, rc);
		}
	}

    protected virtual void OnReplaceCurve(MRhinoDoc doc, MRhinoObject oldObject, MRhinoObject newObject)
	{
		if (this.replaceCurve != null)
		{
			this.replaceCurve(doc, oldObject, newObject);
		}
	}

    protected virtual void OnReplaceMesh(MRhinoDoc doc, MRhinoObject oldObject, MRhinoObject newObject)
	{
		if (this.replaceMesh != null)
		{
			this.replaceMesh(doc, oldObject, newObject);
		}
	}

    protected virtual void OnUnDeleteCurve(MRhinoDoc doc, MRhinoObject newObject)
	{
		if (this.undeleteCurve != null)
		{
			this.undeleteCurve(doc, newObject);
		}
	}

    protected virtual void OnUnDeleteMesh(MRhinoDoc doc, MRhinoObject newObject)
	{
		if (this.undeleteMesh != null)
		{
			this.undeleteMesh(doc, newObject);
		}
	}

	private class RhinoEventWatcher : MRhinoEventWatcher
	{
		private RhinoEventHub hub;

		public RhinoEventWatcher(RhinoEventHub link)
		{
			this.hub = link;
			// The watcher receives Rhino events only once it is both registered and enabled.
			base.Register();
			base.Enable();
		}

        public override void OnAddObject(ref MRhinoDoc doc, ref MRhinoObject newObject)
		{
			try
			{
                // Dispatches on the added object's geometry type; a handler exception is logged so
                // the base handler below still runs.
                switch (newObject.Geometry().ObjectType())
				{
                    case IOn.object_type.mesh_object:
						this.hub.OnAddMesh(doc, newObject);
						break;
                    case IOn.object_type.curve_object:
						this.hub.OnAddCurve(doc, newObject);
						break;
				}
			}
            catch (Exception ex)
			{
				WbLog.Instance.Add(ex);
			}
			// Runs after dispatch whether or not a handler threw.
			base.OnAddObject(ref doc, ref newObject);
		}

		public override void OnBeginCommand(IRhinoCommand command, IRhinoCommandContext context)
		{
			try
			{
				this.hub.OnBeginningCommand(command, context);
			}
            catch (Exception ex)
			{
				WbLog.Instance.Add(ex);
			}
			base.OnBeginCommand(command, context);
		}

        public override void OnDeleteObject(ref MRhinoDoc doc, ref MRhinoObject oldObject)
		{
			try
			{
                // A deletion is classified by the geometry of the object being removed.
                switch (oldObject.Geometry().ObjectType())
				{
                    case IOn.object_type.mesh_object:
						this.hub.OnDeleteMesh(doc, oldObject);
						break;
                    case IOn.object_type.curve_object:
						this.hub.OnDeleteCurve(doc, oldObject);
						break;
				}
			}
            catch (Exception ex)
			{
				WbLog.Instance.Add(ex);
			}
			base.OnDeleteObject(ref doc, ref oldObject);
		}

		public override void OnEndCommand(IRhinoCommand command, IRhinoCommandContext context, IRhinoCommand.result rc)
		{
			try
			{
				// Command end passes Rhino's result code to the handler unchanged.
				this.hub.OnLeavingCommand(command, context, rc);
			}
            catch (Exception ex)
			{
				WbLog.Instance.Add(ex);
			}
			base.OnEndCommand(command, context, rc);
		}

        public override void OnReplaceObject(ref MRhinoDoc doc, ref MRhinoObject oldObject, ref MRhinoObject newObject)
		{
			try
			{
                // A replacement is classified by the new object's geometry, so a mesh replaced by
                // a curve reaches the curve handler, with the old mesh as oldObject.
                switch (newObject.Geometry().ObjectType())
				{
                    case IOn.object_type.mesh_object:
						this.hub.OnReplaceMesh(doc, oldObject, newObject);
						break;
                    case IOn.object_type.curve_object:
						this.hub.OnReplaceCurve(doc, oldObject, newObject);
						break;
				}
			}
            catch (Exception ex)
			{
				WbLog.Instance.Add(ex);
			}
			base.OnReplaceObject(ref doc, ref oldObject, ref newObject);
		}

        public override void OnUnDeleteObject(ref MRhinoDoc doc, ref MRhinoObject newObject)
		{
			try
			{
                switch (newObject.Geometry().ObjectType())
				{
                    case IOn.object_type.mesh_object:
						this.hub.OnUnDeleteMesh(doc, newObject);
						break;
                    case IOn.object_type.curve_object:
						this.hub.OnUnDeleteCurve(doc, newObject);
						break;
				}
			}
            catch (Exception ex)
			{
				WbLog.Instance.Add(ex);
			}
			base.OnUnDeleteObject(ref doc, ref newObject);
		}
	}
}

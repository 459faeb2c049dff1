// Stand-in for the old CAD SDK's display classes and event watcher (RMA.Rhino): viewport, display pipeline, display
// conduit, channel attributes, pipeline material, and MRhinoEventWatcher. There is no screen here, so nothing is
// drawn and no pipeline runs conduits; the viewport keeps its view settings and model transform, and registered,
// enabled event watchers are told of document changes and commands. Only the members the plug-in calls.
using System;
using System.Collections.Generic;
using RMA.OpenNURBS;

namespace RMA.Rhino
{
    public class MRhinoViewport
    {
        private readonly On3dmView view = new On3dmView();
        private readonly OnXform modelXform = new OnXform();

        internal MRhinoViewport()
        {
            modelXform.Identity();
        }

        public On3dmView View() { return view; }
        public IOn.display_mode DisplayMode() { return view.m_display_mode; }

        public void GetModelXform(ref OnXform x)
        {
            if (x == null)
            {
                x = new OnXform();
            }
            x.CopyFrom(modelXform);
        }

        public void SetModelXform(OnXform x)
        {
            modelXform.CopyFrom(x);
        }

        // Nothing is drawn: there is no screen here.
        public void DrawCircle(IOnCircle c) { }
        public void DrawWireframeMesh(IOnMesh mesh, bool cull) { }
    }

    public class MRhinoDisplayPipeline
    {
        private readonly MRhinoViewport viewport = new MRhinoViewport();

        internal MRhinoDisplayPipeline() { }

        public MRhinoViewport GetRhinoVP() { return viewport; }

        // Nothing is drawn: there is no screen here.
        public void DrawWireframeMesh(IOnMesh mesh, uint color) { }
        public void DrawShadedMesh(IOnMesh mesh, MDisplayPipelineMaterial material) { }
    }

    public class MSupportChannels
    {
        public const uint SC_CALCBOUNDINGBOX = 1;
        public const uint SC_POSTDRAWOBJECTS = 2;

        // No pipeline runs conduits here, so the channels are not consulted.
        public MSupportChannels(uint channels) { }
    }

    public class MChannelAttributes
    {
        public OnBoundingBox m_BoundingBox = new OnBoundingBox();

        internal MChannelAttributes() { }
    }

    public class MDisplayPipelineMaterial
    {
        public OnMaterial m_FrontMaterial = new OnMaterial();

        public MDisplayPipelineMaterial() { }
    }

    /// <summary>No display pipeline runs here, so a conduit is never executed; enabling it changes nothing.</summary>
    public class MRhinoDisplayConduit
    {
        public MChannelAttributes m_pChannelAttrs = new MChannelAttributes();

        public MRhinoDisplayConduit(MSupportChannels channels, bool enable) { }

        public void Enable() { }

        public virtual bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint channel, ref bool terminate)
        {
            return true;
        }
    }

    /// <summary>
    /// Told of objects added, deleted and replaced in any document and of commands run through MRhinoApp.RunCommand,
    /// once registered and enabled. No undo runs here, so nothing is ever undeleted.
    /// </summary>
    public class MRhinoEventWatcher
    {
        private static readonly List<MRhinoEventWatcher> registered = new List<MRhinoEventWatcher>();
        private bool enabled;

        public MRhinoEventWatcher() { }

        public void Register()
        {
            if (!registered.Contains(this))
            {
                registered.Add(this);
            }
        }

        public void Enable() { enabled = true; }

        public virtual void OnAddObject(ref MRhinoDoc doc, ref MRhinoObject obj) { }
        public virtual void OnDeleteObject(ref MRhinoDoc doc, ref MRhinoObject obj) { }
        public virtual void OnReplaceObject(ref MRhinoDoc doc, ref MRhinoObject oldObj, ref MRhinoObject newObj) { }
        public virtual void OnUnDeleteObject(ref MRhinoDoc doc, ref MRhinoObject obj) { }
        public virtual void OnBeginCommand(IRhinoCommand command, IRhinoCommandContext context) { }
        public virtual void OnEndCommand(IRhinoCommand command, IRhinoCommandContext context, IRhinoCommand.result rc) { }

        internal static void Tell(Action<MRhinoEventWatcher> call)
        {
            foreach (MRhinoEventWatcher w in registered.ToArray())
            {
                if (w.enabled)
                {
                    call(w);
                }
            }
        }
    }
}

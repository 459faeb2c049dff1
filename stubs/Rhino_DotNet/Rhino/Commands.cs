// Stand-in for the old CAD SDK's command and plug-in bases (RMA.Rhino): MRhinoCommand, the command context, the
// plug-in classes and plug-in attributes, with the virtual members the plug-in overrides. Only the members the
// plug-in calls, plus the context a host program makes to run a command.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RMA.UI;

namespace RMA.Rhino
{
    public interface IRhinoCommand
    {
        enum result { success, cancel, nothing, failure }
    }

    public interface IRhinoCommandContext
    {
        MRhinoDoc m_doc { get; }
    }

    /// <summary>For host programs: the context a command runs in, naming the document it works on.</summary>
    public class MRhinoCommandContext : IRhinoCommandContext
    {
        private readonly MRhinoDoc doc;

        public MRhinoCommandContext(MRhinoDoc doc)
        {
            this.doc = doc;
        }

        public MRhinoDoc m_doc { get { return doc; } }
    }

    public abstract class MRhinoCommand : IRhinoCommand
    {
        /// <summary>A transparent command may run while another command runs (see MRhinoApp.RunCommand).</summary>
        internal readonly bool transparent;

        // Nothing repeats a command here, so doNotRepeat changes nothing.
        protected MRhinoCommand(bool transparent, bool doNotRepeat)
        {
            this.transparent = transparent;
        }

        public abstract Guid CommandUUID();
        public abstract string EnglishCommandName();
        public abstract IRhinoCommand.result RunCommand(IRhinoCommandContext context);

        /// <summary>False: a command has no help page unless it says so.</summary>
        public virtual bool ContextHelpURL(ref string url)
        {
            return false;
        }

        /// <summary>Prints where the command's help is, as there is no browser to open it in.</summary>
        public virtual void DoHelp()
        {
            string url = null;
            RhUtil.RhinoApp().Print(ContextHelpURL(ref url)
                ? string.Format("Help for {0}: {1}\n", EnglishCommandName(), url)
                : string.Format("No help for {0}.\n", EnglishCommandName()));
        }
    }

    public interface IRhinoPlugIn
    {
        enum plugin_load_time { load_plugin_when_needed }
    }

    public abstract class MRhinoPlugIn : IRhinoPlugIn
    {
        public abstract Guid PlugInID();
        public abstract string PlugInName();
        public abstract string PlugInVersion();

        public virtual IRhinoPlugIn.plugin_load_time PlugInLoadTime()
        {
            return IRhinoPlugIn.plugin_load_time.load_plugin_when_needed;
        }

        /// <summary>1 when loaded; a plug-in returns -1 when it failed to load.</summary>
        public virtual int OnLoadPlugIn()
        {
            return 1;
        }

        public virtual void OnUnloadPlugIn() { }

        public virtual bool AddToPlugInHelpMenu()
        {
            return false;
        }

        public virtual bool OnDisplayPlugInHelp(IWin32Window parent)
        {
            return false;
        }

        public virtual void AddPagesToOptionsDialog(IWin32Window parent, List<MRhinoOptionsDialogPage> pages) { }
    }

    public abstract class MRhinoUtilityPlugIn : MRhinoPlugIn
    {
    }

    /// <summary>What a plug-in tells about its maker; empty unless the plug-in says.</summary>
    public abstract class MRhinoPlugInAttributes
    {
        public virtual string Address() { return string.Empty; }
        public virtual string Country() { return string.Empty; }
        public virtual string Email() { return string.Empty; }
        public virtual string Fax() { return string.Empty; }
        public virtual string Organization() { return string.Empty; }
        public virtual string Phone() { return string.Empty; }
        public virtual string UpdateURL() { return string.Empty; }
        public virtual string Website() { return string.Empty; }
    }
}

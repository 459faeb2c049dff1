// Stand-in for the visual-programming host (assembly Grasshopper): component parameters. A parameter
// keeps its name, nickname, description, access, optional flag, its default (persistent) data and the
// data it collected in the last solve (volatile data). Not the host's code; written from the calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess
    {
        item,
        list,
    }

    public interface IGH_Param
    {
        string Name { get; }

        string NickName { get; }

        string Description { get; set; }

        string TypeName { get; }

        GH_ParamAccess Access { get; set; }

        bool Optional { get; set; }

        void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text);

        /// <summary>The messages of one level added since the last solve, for a host to show.</summary>
        IList<string> RuntimeMessages(GH_RuntimeMessageLevel level);
    }

    public abstract class GH_Param : IGH_Param
    {
        private readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> _messages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();
        private string _description = string.Empty;

        public string Name { get; set; }

        public string NickName { get; set; }

        public virtual string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public abstract string TypeName { get; }

        public GH_ParamAccess Access { get; set; }

        public bool Optional { get; set; }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            _messages.Add(new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text));
        }

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level)
        {
            return _messages.Where(m => m.Key == level).Select(m => m.Value).ToList();
        }

        internal void ClearRuntimeMessages()
        {
            _messages.Clear();
        }

        /// <summary>The base keeps nothing in a file of its own.</summary>
        public virtual bool Read(GH_IReader reader)
        {
            return true;
        }

        public virtual bool Write(GH_IWriter writer)
        {
            return true;
        }

        protected virtual string HtmlHelp_Source()
        {
            return "<html><body><h2>" + Name + " (" + TypeName + ")</h2><p>" + Description + "</p></body></html>";
        }

        /// <summary>The default data, used when nothing is connected.</summary>
        internal abstract IList<object> DefaultItems();

        /// <summary>Records the data this parameter collected for a solve.</summary>
        internal abstract void SetVolatileItems(IList<object> items);
    }

    public abstract class GH_PersistentParam<T> : GH_Param where T : class, IGH_Goo
    {
        private readonly GH_Structure<T> _persistent = new GH_Structure<T>();
        private readonly GH_Structure<T> _volatile = new GH_Structure<T>();

        public GH_Structure<T> PersistentData
        {
            get { return _persistent; }
        }

        public GH_Structure<T> VolatileData
        {
            get { return _volatile; }
        }

        public int VolatileDataCount
        {
            get { return _volatile.AllData().Count; }
        }

        /// <summary>Replaces the default data with the given values, each wrapped as this parameter's goo.</summary>
        public void SetPersistentData(params object[] values)
        {
            _persistent.Clear();
            foreach (var value in values)
                _persistent.Append(ToGoo(value));
        }

        /// <summary>No art comes with this host: a blank placeholder.</summary>
        public Bitmap Icon_24x24
        {
            get { return new Bitmap(24, 24); }
        }

        protected virtual void Menu_AppendPromptOne(ToolStripDropDown menu)
        {
            menu.Items.Add("Set one " + TypeName);
        }

        protected virtual void Menu_AppendPromptMore(ToolStripDropDown menu)
        {
            menu.Items.Add("Set multiple " + TypeName + " values");
        }

        protected virtual void Menu_AppendManageCollection(ToolStripDropDown menu)
        {
            menu.Items.Add("Manage " + TypeName + " collection");
        }

        protected virtual ToolStripMenuItem Menu_CustomMultiValueItem()
        {
            return null;
        }

        protected virtual void Menu_AppendExtractParameter(ToolStripDropDown menu)
        {
            menu.Items.Add("Extract parameter");
        }

        /// <summary>The collected items, one per line.</summary>
        protected virtual string VolatileDataDescription()
        {
            return string.Join(Environment.NewLine, _volatile.AllData().Select(g => g == null ? "Null" : g.ToString()));
        }

        /// <summary>Wraps a value as this parameter's goo; null when it cannot be.</summary>
        internal abstract T ToGoo(object value);

        internal override IList<object> DefaultItems()
        {
            return _persistent.AllData().Cast<object>().ToList();
        }

        internal override void SetVolatileItems(IList<object> items)
        {
            _volatile.Clear();
            foreach (var item in items)
                _volatile.Append(ToGoo(item));
        }
    }
}

namespace Grasshopper.Kernel.Parameters
{
    public class Param_Integer : GH_PersistentParam<GH_Integer>
    {
        private readonly List<KeyValuePair<string, int>> _namedValues = new List<KeyValuePair<string, int>>();

        public override string TypeName
        {
            get { return "Integer"; }
        }

        /// <summary>Gives a value a name that menus and a host can show.</summary>
        public void AddNamedValue(string name, int value)
        {
            _namedValues.Add(new KeyValuePair<string, int>(name, value));
        }

        public IList<KeyValuePair<string, int>> NamedValues
        {
            get { return _namedValues.AsReadOnly(); }
        }

        protected override ToolStripMenuItem Menu_CustomMultiValueItem()
        {
            if (_namedValues.Count == 0)
                return null;
            var item = new ToolStripMenuItem("Named values");
            foreach (var named in _namedValues)
                item.DropDownItems.Add(named.Value + ": " + named.Key);
            return item;
        }

        internal override GH_Integer ToGoo(object value)
        {
            var goo = value as GH_Integer;
            if (goo != null || value == null)
                return goo;
            var wrapped = value as IGH_Goo;
            try
            {
                return new GH_Integer(Convert.ToInt32(wrapped != null ? wrapped.ScriptVariable() : value, System.Globalization.CultureInfo.InvariantCulture));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// The parameter behind every Register_* call except integers: it only differs by type name,
    /// and holds any goo (bare values are wrapped).
    /// </summary>
    internal sealed class Param_Any : GH_PersistentParam<IGH_Goo>
    {
        private readonly string _typeName;

        internal Param_Any(string typeName)
        {
            _typeName = typeName;
        }

        public override string TypeName
        {
            get { return _typeName; }
        }

        internal override IGH_Goo ToGoo(object value)
        {
            if (value == null)
                return null;
            return value as IGH_Goo ?? new GH_ObjectWrapper(value);
        }
    }
}

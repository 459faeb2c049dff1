// Stand-in for the visual-programming host (assembly Grasshopper): the component base. As the host
// does, the constructor registers inputs and outputs through the component's own overrides, and a
// solve collects each input (its connected data, else its default) and runs SolveInstance once per
// iteration. Solve is the public way for a host program to run what the host runs internally.
// Not the host's code; written from the calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// Each registration through the two managers appends a parameter to the component's Params
    /// lists, and the index it returns is that parameter's position there, which is the index its
    /// data is later read or written by. Solve remembers the access it was given, so ExpireSolution
    /// can clear or rerun with the same inputs, and it empties the runtime message list at the
    /// start of each solve.
    /// </summary>
    public enum GH_Exposure
    {
        primary,
        secondary,
        tertiary,
        obscure,
        hidden,
    }

    public enum GH_RuntimeMessageLevel
    {
        Remark,
        Warning,
        Error,
    }

    public class GH_ComponentParamServer
    {
        private readonly List<IGH_Param> _input = new List<IGH_Param>();
        private readonly List<IGH_Param> _output = new List<IGH_Param>();

        internal GH_ComponentParamServer()
        {
        }

        public List<IGH_Param> Input
        {
            get { return _input; }
        }

        public List<IGH_Param> Output
        {
            get { return _output; }
        }
    }

    public abstract class GH_Component
    {
        private readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> _messages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();
        private GH_DataAccess _lastAccess;

        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
            Params = new GH_ComponentParamServer();
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public string Name { get; private set; }

        public string NickName { get; private set; }

        public string Description { get; private set; }

        public string Category { get; private set; }

        public string SubCategory { get; private set; }

        public GH_ComponentParamServer Params { get; private set; }

        public abstract Guid ComponentGuid { get; }

        public virtual GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        /// <summary>No art comes with this host: a blank placeholder.</summary>
        protected virtual Bitmap Icon
        {
            get { return new Bitmap(24, 24); }
        }

        [Obsolete]
        protected virtual Bitmap Internal_Icon_24x24
        {
            get { return new Bitmap(24, 24); }
        }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);

        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);

        protected abstract void SolveInstance(IGH_DataAccess DA);

        public double DocumentTolerance()
        {
            return RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
        }

        /// <summary>The base adds no entries of its own.</summary>
        public virtual bool AppendMenuItems(ToolStripDropDown menu)
        {
            return true;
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
            return "<html><body><h2>" + Name + "</h2><p>" + Description + "</p></body></html>";
        }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            _messages.Add(new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text));
        }

        /// <summary>The messages of one level from the last solve, for a host to show.</summary>
        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level)
        {
            return _messages.Where(m => m.Key == level).Select(m => m.Value).ToList();
        }

        /// <summary>Drops the last results; with recompute, solves again with the last inputs.</summary>
        public void ExpireSolution(bool recompute)
        {
            // With no earlier Solve there is nothing to drop or rerun. This stub reruns this one
            // component at once, whereas the host expires the objects downstream and schedules a
            // new solution of the whole document.
            if (_lastAccess == null)
                return;
            _lastAccess.ClearOutputs();
            if (recompute)
                Solve(_lastAccess);
        }

        /// <summary>
        /// Solves with the inputs a host put in access. Each input collects its data (its default
        /// when nothing was given) into its volatile data. A required input without data stops the
        /// solve with a warning. Otherwise SolveInstance runs once per item of the longest item
        /// input (at least once), and the results are left in access.
        /// </summary>
        public void Solve(GH_DataAccess access)
        {
            _messages.Clear();
            _lastAccess = access;
            access.ClearOutputs();
            int iterations = 1;
            bool missing = false;
            for (int i = 0; i < Params.Input.Count; i++)
            {
                var items = access.Collect(i);
                var param = Params.Input[i] as GH_Param;
                if (param != null)
                {
                    param.ClearRuntimeMessages();
                    param.SetVolatileItems(items);
                }
                if (items.Count == 0 && !Params.Input[i].Optional)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input parameter " + Params.Input[i].NickName + " failed to collect data");
                    missing = true;
                }
                if (Params.Input[i].Access == GH_ParamAccess.item)
                    iterations = Math.Max(iterations, items.Count);
            }
            if (missing)
                return;
            for (int k = 0; k < iterations; k++)
            {
                access.Iteration = k;
                SolveInstance(access);
            }
        }

        public class GH_InputParamManager
        {
            private readonly GH_Component _owner;

            internal GH_InputParamManager(GH_Component owner)
            {
                _owner = owner;
            }

            public int ParamCount
            {
                get { return _owner.Params.Input.Count; }
            }

            public IGH_Param this[int index]
            {
                get { return _owner.Params.Input[index]; }
            }

            public IGH_Param get_Param(int index)
            {
                return _owner.Params.Input[index];
            }

            public int RegisterParam(IGH_Param param)
            {
                _owner.Params.Input.Add(param);
                return _owner.Params.Input.Count - 1;
            }

            private int Register<T>(GH_PersistentParam<T> param, string name, string nickname, string description, GH_ParamAccess access, object defaultValue)
                where T : class, IGH_Goo
            {
                param.Name = name;
                param.NickName = nickname;
                param.Description = description;
                param.Access = access;
                if (defaultValue != null)
                    param.SetPersistentData(defaultValue);
                return RegisterParam(param);
            }

            public int Register_BooleanParam(string name, string nickname, string description, bool defaultValue)
            {
                // Each typed registration in this stub makes a Param_Any labelled with the type
                // name, except integers, which get a Param_Integer. The host instead builds a
                // parameter of the matching type, such as a boolean parameter here, which converts
                // incoming data to that type.
                return Register(new Param_Any("Boolean"), name, nickname, description, GH_ParamAccess.item, new GH_Boolean(defaultValue));
            }

            public int Register_CurveParam(string name, string nickname, string description, GH_ParamAccess access)
            {
                return Register(new Param_Any("Curve"), name, nickname, description, access, null);
            }

            public int Register_DoubleParam(string name, string nickname, string description, double defaultValue)
            {
                return Register_DoubleParam(name, nickname, description, defaultValue, GH_ParamAccess.item);
            }

            public int Register_DoubleParam(string name, string nickname, string description, double defaultValue, GH_ParamAccess access)
            {
                return Register(new Param_Any("Number"), name, nickname, description, access, defaultValue);
            }

            public int Register_GeometryParam(string name, string nickname, string description, GH_ParamAccess access)
            {
                return Register(new Param_Any("Geometry"), name, nickname, description, access, null);
            }

            public int Register_IntegerParam(string name, string nickname, string description, int defaultValue)
            {
                return Register_IntegerParam(name, nickname, description, defaultValue, GH_ParamAccess.item);
            }

            public int Register_IntegerParam(string name, string nickname, string description, int defaultValue, GH_ParamAccess access)
            {
                return Register(new Param_Integer(), name, nickname, description, access, new GH_Integer(defaultValue));
            }

            public int Register_LineParam(string name, string nickname, string description, GH_ParamAccess access)
            {
                return Register(new Param_Any("Line"), name, nickname, description, access, null);
            }

            public int Register_MeshParam(string name, string nickname, string description)
            {
                return Register(new Param_Any("Mesh"), name, nickname, description, GH_ParamAccess.item, null);
            }

            public int Register_PlaneParam(string name, string nickname, string description, Rhino.Geometry.Plane defaultValue, GH_ParamAccess access)
            {
                return Register(new Param_Any("Plane"), name, nickname, description, access, defaultValue);
            }

            public int Register_PointParam(string name, string nickname, string description, Rhino.Geometry.Point3d defaultValue)
            {
                return Register(new Param_Any("Point"), name, nickname, description, GH_ParamAccess.item, defaultValue);
            }
        }

        public class GH_OutputParamManager
        {
            private readonly GH_Component _owner;

            internal GH_OutputParamManager(GH_Component owner)
            {
                _owner = owner;
            }

            private int Register(string typeName, string name, string nickname, string description, GH_ParamAccess access)
            {
                var param = new Param_Any(typeName) { Name = name, NickName = nickname, Description = description, Access = access };
                _owner.Params.Output.Add(param);
                return _owner.Params.Output.Count - 1;
            }

            public int Register_CurveParam(string name, string nickname, string description)
            {
                return Register("Curve", name, nickname, description, GH_ParamAccess.item);
            }

            public int Register_CurveParam(string name, string nickname, string description, GH_ParamAccess access)
            {
                return Register("Curve", name, nickname, description, access);
            }

            public int Register_GeometryParam(string name, string nickname, string description)
            {
                return Register("Geometry", name, nickname, description, GH_ParamAccess.item);
            }

            public int Register_MeshParam(string name, string nickname, string description)
            {
                return Register("Mesh", name, nickname, description, GH_ParamAccess.item);
            }
        }
    }
}

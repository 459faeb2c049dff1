// Stand-in for the visual-programming host (assembly Grasshopper): the data access a component reads
// its inputs from and writes its outputs to during a solve. A host program fills the inputs, calls
// GH_Component.Solve, then reads the outputs by branch. Not the host's code; written from the calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);

        bool GetDataList<T>(int index, List<T> list);

        bool SetData(int index, object data);

        bool SetDataList(int index, IEnumerable data);

        bool SetDataList(int index, IEnumerable data, int branch);
    }

    public class GH_DataAccess : IGH_DataAccess
    {
        private readonly GH_Component _component;
        private readonly Dictionary<int, List<object>> _inputs = new Dictionary<int, List<object>>();
        private readonly Dictionary<int, SortedDictionary<int, List<object>>> _outputs = new Dictionary<int, SortedDictionary<int, List<object>>>();

        public GH_DataAccess(GH_Component component)
        {
            _component = component;
        }

        /// <summary>The running iteration of the solve: which item an item input hands out.</summary>
        public int Iteration { get; internal set; }

        /// <summary>
        /// Connects data to an input: the items, as bare values or goo. A single value goes in as a
        /// one-item sequence.
        /// </summary>
        public void SetInput(int index, IEnumerable items)
        {
            _inputs[index] = items.Cast<object>().ToList();
        }

        /// <summary>What the last solve wrote to an output, by branch.</summary>
        public IDictionary<int, List<object>> GetOutput(int index)
        {
            SortedDictionary<int, List<object>> branches;
            return _outputs.TryGetValue(index, out branches) ? branches : new SortedDictionary<int, List<object>>();
        }

        internal void ClearOutputs()
        {
            _outputs.Clear();
        }

        /// <summary>The connected data of an input, else its default data.</summary>
        internal List<object> Collect(int index)
        {
            if (index < 0 || index >= _component.Params.Input.Count)
                return new List<object>();
            List<object> given;
            if (_inputs.TryGetValue(index, out given))
                return new List<object>(given);
            var param = _component.Params.Input[index] as GH_Param;
            return param == null ? new List<object>() : new List<object>(param.DefaultItems());
        }

        /// <summary>
        /// One item: for an item input the one of this iteration (the last one once they run
        /// out), else the first. False when the input has no data or the item does not convert.
        /// </summary>
        public bool GetData<T>(int index, ref T destination)
        {
            var items = Collect(index);
            if (items.Count == 0)
                return false;
            int k = _component.Params.Input[index].Access == GH_ParamAccess.item ? Math.Min(Iteration, items.Count - 1) : 0;
            T value;
            if (!TryConvert(items[k], out value))
            {
                if (items[k] != null)
                    ReportConversion(index, items[k], typeof(T));
                return false;
            }
            destination = value;
            return true;
        }

        /// <summary>
        /// Adds all items of an input to list; a null item adds the default of T, an item that
        /// does not convert is left out with a warning. False when the input has no data.
        /// </summary>
        public bool GetDataList<T>(int index, List<T> list)
        {
            var items = Collect(index);
            if (items.Count == 0)
                return false;
            foreach (var item in items)
            {
                T value;
                if (item == null)
                    list.Add(default(T));
                else if (TryConvert(item, out value))
                    list.Add(value);
                else
                    ReportConversion(index, item, typeof(T));
            }
            return true;
        }

        private void ReportConversion(int index, object item, Type target)
        {
            _component.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, string.Format(
                "Input {0}: data conversion failed from {1} to {2}", _component.Params.Input[index].NickName, item.GetType().Name, target.Name));
        }

        /// <summary>
        /// Takes the item as it is when it fits, else the value inside goo; numbers and booleans
        /// convert into each other; a bare value asked for as goo is wrapped.
        /// </summary>
        private static bool TryConvert<T>(object item, out T value)
        {
            value = default(T);
            if (item == null)
                return false;
            if (item is T)
            {
                value = (T)item;
                return true;
            }
            var goo = item as IGH_Goo;
            object raw = goo != null ? goo.ScriptVariable() : item;
            if (raw is T)
            {
                value = (T)raw;
                return true;
            }
            if (raw is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)))
            {
                try
                {
                    value = (T)Convert.ChangeType(raw, typeof(T), CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            if (raw != null && typeof(T).IsAssignableFrom(typeof(GH_ObjectWrapper)))
            {
                value = (T)(object)new GH_ObjectWrapper(raw);
                return true;
            }
            return false;
        }

        private List<object> Branch(int index, int branch)
        {
            SortedDictionary<int, List<object>> branches;
            if (!_outputs.TryGetValue(index, out branches))
                _outputs[index] = branches = new SortedDictionary<int, List<object>>();
            List<object> list;
            if (!branches.TryGetValue(branch, out list))
                branches[branch] = list = new List<object>();
            return list;
        }

        private bool IsOutput(int index)
        {
            return index >= 0 && index < _component.Params.Output.Count;
        }

        /// <summary>Appends one item to branch 0, so that iterations line up their items.</summary>
        public bool SetData(int index, object data)
        {
            if (!IsOutput(index))
                return false;
            Branch(index, 0).Add(data);
            return true;
        }

        /// <summary>Writes the items to the branch of this iteration.</summary>
        public bool SetDataList(int index, IEnumerable data)
        {
            return SetDataList(index, data, Iteration);
        }

        public bool SetDataList(int index, IEnumerable data, int branch)
        {
            if (!IsOutput(index))
                return false;
            var list = Branch(index, branch);
            if (data != null)
                list.AddRange(data.Cast<object>());
            return true;
        }
    }
}

// Stand-in for the visual-programming host (assembly Grasshopper): the data tree and the "goo"
// wrappers that carry values between parameters. Not the host's code; written from the calls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GH_IO.Serialization;

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo
    {
        /// <summary>The wrapped value as a script sees it.</summary>
        object ScriptVariable();
    }

    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected GH_Goo(T value)
        {
            Value = value;
        }

        public T Value { get; set; }

        public virtual object ScriptVariable()
        {
            return Value;
        }

        public override string ToString()
        {
            return Value == null ? "Null" : Value.ToString();
        }
    }

    public class GH_Integer : GH_Goo<int>
    {
        public GH_Integer(int value)
            : base(value)
        {
        }
    }

    public class GH_Boolean : GH_Goo<bool>
    {
        public GH_Boolean(bool value)
            : base(value)
        {
        }

        /// <summary>Reads the item "boolean"; false when the chunk has none.</summary>
        public bool Read(GH_IReader reader)
        {
            bool value = false;
            if (!reader.TryGetBoolean("boolean", ref value))
                return false;
            Value = value;
            return true;
        }
    }

    public class GH_ObjectWrapper : GH_Goo<object>
    {
        public GH_ObjectWrapper(object value)
            : base(value)
        {
        }
    }
}

namespace Grasshopper.Kernel.Data
{
    using Grasshopper.Kernel.Types;

    /// <summary>Branches of items; appending goes to the last branch, creating the first if needed.</summary>
    public class GH_Structure<T> where T : IGH_Goo
    {
        private readonly List<List<T>> _branches = new List<List<T>>();

        public int PathCount
        {
            get { return _branches.Count; }
        }

        public IList get_Branch(int index)
        {
            return _branches[index];
        }

        public void Append(T item)
        {
            if (_branches.Count == 0)
                _branches.Add(new List<T>());
            _branches[_branches.Count - 1].Add(item);
        }

        public void Clear()
        {
            _branches.Clear();
        }

        internal List<T> AllData()
        {
            return _branches.SelectMany(b => b).ToList();
        }
    }
}

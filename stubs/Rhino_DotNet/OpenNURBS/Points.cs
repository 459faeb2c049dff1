// Stand-in for the old CAD SDK's geometry basics (RMA.OpenNURBS): the enums holder IOn, points, vectors,
// colours and the arrays that hold them. Only the members the plug-in calls, holding their values for real.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RMA.OpenNURBS
{
    /// <summary>
    /// Holds the enum holder, the point, vector and colour values and the arrays the plug-in reads
    /// and fills, all kept in managed memory. The point, vector and colour arrays each wrap an
    /// ItemList, which stores the element objects themselves, so writes through an indexer or set_X
    /// reach the array, and which creates fresh items on Append or on a growing SetCount. OnColor
    /// packs its four channels into one 32-bit value; InternalPointer pins that value when first
    /// asked and Dispose releases the pin.
    /// </summary>
    public class IOn
    {
        /// <summary>
        /// These members are numbered from zero in declaration order, unlike openNURBS, whose ON
        /// enums give them fixed values (object types there are bit flags), so a number cast with
        /// OnUtil.ObjectType or taken from the real library need not land on the same member here.
        /// </summary>
        public enum object_type { point_object, curve_object, surface_object, brep_object, mesh_object, clipplane_object, text_dot }
        public enum continuity { G1_continuous }
        public enum display_mode { wireframe_display, shaded_display, renderpreview_display }
        public enum object_color_source { color_from_layer, color_from_object }
        public enum unit_system { millimeters }
    }

    public interface IOn2fPoint
    {
        float x { get; }
        float y { get; }
    }

    public interface IOn3fPoint
    {
        float x { get; }
        float y { get; }
        float z { get; }
    }

    public interface IOn3fVector
    {
        float x { get; }
        float y { get; }
        float z { get; }
    }

    public interface IOn3dPoint
    {
        double x { get; }
        double y { get; }
        double z { get; }
    }

    public interface IOn3dVector
    {
        double x { get; }
        double y { get; }
        double z { get; }
    }

    public class On2fPoint : IOn2fPoint
    {
        internal On2fPoint() { }
        public float x { get; set; }
        public float y { get; set; }
    }

    public class On3fPoint : IOn3fPoint, IDisposable
    {
        internal On3fPoint() { }
        public float x { get; set; }
        public float y { get; set; }
        public float z { get; set; }
        // Values live in managed memory, so there is nothing to release.
        public void Dispose() { }
    }

    public class On3fVector : IOn3fVector
    {
        internal On3fVector() { }
        public float x { get; set; }
        public float y { get; set; }
        public float z { get; set; }
    }

    public class On3dPoint : IOn3dPoint, IDisposable
    {
        public On3dPoint() { }
        public On3dPoint(double x, double y, double z) { Set(x, y, z); }
        public On3dPoint(IOn3dPoint p) { Set(p.x, p.y, p.z); }
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }

        public void Set(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static On3dPoint operator +(On3dPoint a, IOn3dPoint b)
        {
            return new On3dPoint(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static On3dPoint operator +(On3dPoint a, IOn3dVector b)
        {
            return new On3dPoint(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public void Dispose() { }
    }

    public class On3dVector : IOn3dVector
    {
        public On3dVector() { }
        public On3dVector(double x, double y, double z) { Set(x, y, z); }
        public On3dVector(IOn3dVector v) { Set(v.x, v.y, v.z); }
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }

        public void Set(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>The *= operator as a plain static method: scales v in place.</summary>
        public static void op_MultiplicationAssignment(On3dVector v, double d)
        {
            v.Set(v.x * d, v.y * d, v.z * d);
        }
    }

    /// <summary>
    /// A colour kept as one 32-bit value, red in the lowest byte, then green, blue, and alpha in the highest byte.
    /// InternalPointer pins that value and points at it.
    /// </summary>
    public class OnColor : IOnColor, IDisposable
    {
        private readonly uint[] value = new uint[1];
        private GCHandle pin;

        public OnColor() { }
        public OnColor(int r, int g, int b) { SetRGBA(r, g, b, 0); }
        public OnColor(int r, int g, int b, int a) { SetRGBA(r, g, b, a); }
        public OnColor(ref Color c) { SetRGBA(c.R, c.G, c.B, c.A); }
        ~OnColor() { Dispose(); }

        public static OnColor FromColor(Color c)
        {
            return new OnColor(ref c);
        }

        public IntPtr InternalPointer
        {
            get
            {
                if (!pin.IsAllocated)
                {
                    pin = GCHandle.Alloc(value, GCHandleType.Pinned);
                }
                return pin.AddrOfPinnedObject();
            }
        }

        public int Red() { return (int)(value[0] & 0xFF); }
        public int Green() { return (int)((value[0] >> 8) & 0xFF); }
        public int Blue() { return (int)((value[0] >> 16) & 0xFF); }
        public int Alpha() { return (int)(value[0] >> 24); }

        public void SetRGBA(int r, int g, int b, int a)
        {
            value[0] = (uint)(r & 0xFF) | (uint)(g & 0xFF) << 8 | (uint)(b & 0xFF) << 16 | (uint)(a & 0xFF) << 24;
        }

        /// <summary>Releases the pin only; the colour keeps its value and can be pinned again.</summary>
        public void Dispose()
        {
            if (pin.IsAllocated)
            {
                pin.Free();
            }
        }

        internal void CopyFrom(IOnColor c)
        {
            SetRGBA(c.Red(), c.Green(), c.Blue(), c.Alpha());
        }
    }

    public interface IOnColor
    {
        int Alpha();
        int Blue();
        int Green();
        int Red();
    }

    /// <summary>
    /// Storage shared by the arrays below: the items, plus a capacity that only Reserve, SetCapacity, SetCount and
    /// growth change. An indexer hands out the stored item itself, so writes through it reach the array.
    /// </summary>
    internal sealed class ItemList<T>
    {
        private readonly List<T> items = new List<T>();
        private readonly Func<T> make;
        private int capacity;

        internal ItemList(Func<T> make)
        {
            this.make = make;
        }

        internal int Count { get { return items.Count; } }
        internal int Capacity { get { return Math.Max(capacity, items.Count); } }
        internal T this[int i] { get { return items[i]; } }
        internal List<T> Items { get { return items; } }

        internal T AddNew()
        {
            T item = make();
            items.Add(item);
            return item;
        }

        internal void Reserve(int c)
        {
            if (c > capacity)
            {
                capacity = c;
            }
        }

        internal void SetCapacity(int c)
        {
            capacity = Math.Max(c, 0);
            if (items.Count > capacity)
            {
                items.RemoveRange(capacity, items.Count - capacity);
            }
        }

        /// <summary>
        /// A negative count empties the list in this stub, while openNURBS ON_SimpleArray::SetCount
        /// ignores a negative count and leaves the array unchanged.
        /// </summary>
        internal void SetCount(int c)
        {
            Reserve(c);
            if (items.Count > c)
            {
                items.RemoveRange(Math.Max(c, 0), items.Count - Math.Max(c, 0));
            }
            while (items.Count < c)
            {
                items.Add(make());
            }
        }

        /// <summary>Keeps the items whose flag is set, in order, and shrinks the capacity to the new count.</summary>
        internal void Keep(bool[] keep)
        {
            List<T> kept = new List<T>();
            for (int i = 0; i < items.Count; i++)
            {
                if (keep[i])
                {
                    kept.Add(items[i]);
                }
            }
            items.Clear();
            items.AddRange(kept);
            capacity = items.Count;
        }
    }

    public interface IOn2fPointArray
    {
        int Count();
        IOn2fPoint this[int i] { get; }
    }

    public class On2fPointArray : IOn2fPointArray
    {
        internal readonly ItemList<On2fPoint> list = new ItemList<On2fPoint>(() => new On2fPoint());

        internal On2fPointArray() { }
        public int Count() { return list.Count; }
        IOn2fPoint IOn2fPointArray.this[int i] { get { return list[i]; } }
        public float get_X(int i) { return list[i].x; }
        public float get_Y(int i) { return list[i].y; }
        public void set_X(int i, float v) { list[i].x = v; }
        public void set_Y(int i, float v) { list[i].y = v; }
        public void Reserve(int c) { list.Reserve(c); }
        public void SetCapacity(int c) { list.SetCapacity(c); }
        public void SetCount(int c) { list.SetCount(c); }
    }

    public interface IOn3fPointArray
    {
        int Count();
        IOn3fPoint this[int i] { get; }
    }

    public class On3fPointArray : IOn3fPointArray
    {
        internal readonly ItemList<On3fPoint> list = new ItemList<On3fPoint>(() => new On3fPoint());

        internal On3fPointArray() { }
        public int Count() { return list.Count; }
        public int Capacity() { return list.Capacity; }
        public On3fPoint this[int i] { get { return list[i]; } }
        IOn3fPoint IOn3fPointArray.this[int i] { get { return list[i]; } }

        public void Append(float x, float y, float z)
        {
            On3fPoint p = list.AddNew();
            p.x = x;
            p.y = y;
            p.z = z;
        }

        public void set_X(int i, float v) { list[i].x = v; }
        public void set_Y(int i, float v) { list[i].y = v; }
        public void set_Z(int i, float v) { list[i].z = v; }
        public void Reserve(int c) { list.Reserve(c); }
        public void SetCapacity(int c) { list.SetCapacity(c); }
        public void SetCount(int c) { list.SetCount(c); }
    }

    /// <summary>Count and the element getter serve the read-only normals view of a mesh.</summary>
    public interface IOn3fVectorArray
    {
        int Count();
        IOn3fVector this[int i] { get; }
    }

    public class On3fVectorArray : IOn3fVectorArray
    {
        internal readonly ItemList<On3fVector> list = new ItemList<On3fVector>(() => new On3fVector());

        internal On3fVectorArray() { }
        public int Count() { return list.Count; }
        IOn3fVector IOn3fVectorArray.this[int i] { get { return list[i]; } }
        public float get_X(int i) { return list[i].x; }
        public float get_Y(int i) { return list[i].y; }
        public float get_Z(int i) { return list[i].z; }
        public void set_X(int i, float v) { list[i].x = v; }
        public void set_Y(int i, float v) { list[i].y = v; }
        public void set_Z(int i, float v) { list[i].z = v; }
        public void SetCount(int c) { list.SetCount(c); }
    }

    public interface IArrayOnColor
    {
        int Count();
        IOnColor this[int i] { get; }
    }

    public class ArrayOnColor : IArrayOnColor
    {
        internal readonly ItemList<OnColor> list = new ItemList<OnColor>(() => new OnColor());

        internal ArrayOnColor() { }
        public int Count() { return list.Count; }

        /// <summary>Setting copies the colour's value into the stored item, so the given object can be reused.</summary>
        public OnColor this[int i]
        {
            get { return list[i]; }
            set { list[i].CopyFrom(value); }
        }

        IOnColor IArrayOnColor.this[int i] { get { return list[i]; } }
        public void Reserve(int c) { list.Reserve(c); }
        public void SetCapacity(int c) { list.SetCapacity(c); }
        public void SetCount(int c) { list.SetCount(c); }
    }

    public interface IArrayOn3dPoint
    {
        On3dPoint this[int i] { get; }
    }

    public class ArrayOn3dPoint : IArrayOn3dPoint
    {
        internal readonly ItemList<On3dPoint> list = new ItemList<On3dPoint>(() => new On3dPoint());

        public ArrayOn3dPoint() { }
        public int Count() { return list.Count; }
        public On3dPoint this[int i] { get { return list[i]; } }
    }

    public class On3dPointArray : ArrayOn3dPoint
    {
        public On3dPointArray(int capacity)
        {
            list.Reserve(capacity);
        }

        public void Append(double x, double y, double z)
        {
            list.AddNew().Set(x, y, z);
        }
    }

    public class Arrayint
    {
        internal readonly List<int> items = new List<int>();

        internal Arrayint() { }
        public int Count() { return items.Count; }
        public int this[int i] { get { return items[i]; } }
    }
}

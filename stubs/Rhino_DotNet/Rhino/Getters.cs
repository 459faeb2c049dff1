// Stand-in for the old CAD SDK's interactive getters (RMA.Rhino): MRhinoGet and its command options,
// MRhinoGetObject, MRhinoGetOption, MRhinoGetPoint and the circle getter. With no user to ask, every get takes its
// answers from AnswerQueue, which the host program fills; prompts and the answers taken are printed. Only the members
// the plug-in calls, plus AnswerQueue.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using RMA.OpenNURBS;

namespace RMA.Rhino
{
    /// <summary>
    /// For host programs: the answers the getters take, first in first out. Each answer is one of:
    /// <list type="bullet">
    /// <item>"Enter" or "" - press Enter (an empty answer where allowed, otherwise the same as Cancel);</item>
    /// <item>"Cancel" or "Esc" - cancel the get;</item>
    /// <item>"Name" or "Name=Value" - pick a command option of the current prompt (names in any case). A toggle takes
    /// one of its two values (no value flips it; its current value changes nothing and is passed over), a list takes
    /// one of its values or a 0-based position, a number option takes a number; with no value, the next answer gives
    /// the list value or the number;</item>
    /// <item>a number, e.g. "2.5" - where the get accepts numbers;</item>
    /// <item>a point "x,y,z" - where the get accepts points;</item>
    /// <item>"@id,id,..." - the objects with those ids, where objects are asked for.</item>
    /// </list>
    /// An answer that does not fit the prompt is reported and passed over. When no answer is left, an object get takes
    /// every object of the document it accepts (see MRhinoGetObject.GetObjects); any other get takes Enter.
    /// Numbers use '.' as the decimal separator.
    /// </summary>
    public static class AnswerQueue
    {
        private static readonly Queue<string> answers = new Queue<string>();

        public static void Enqueue(params string[] items)
        {
            foreach (string item in items)
            {
                answers.Enqueue(item);
            }
        }

        public static int Count { get { return answers.Count; } }

        public static void Clear()
        {
            answers.Clear();
        }

        internal static bool TryDequeue(out string answer)
        {
            answer = answers.Count > 0 ? answers.Dequeue().Trim() : null;
            return answer != null;
        }

        internal static bool IsEnter(string a)
        {
            return a.Length == 0 || string.Equals(a, "Enter", StringComparison.OrdinalIgnoreCase);
        }

        internal static bool IsCancel(string a)
        {
            return string.Equals(a, "Cancel", StringComparison.OrdinalIgnoreCase) || string.Equals(a, "Esc", StringComparison.OrdinalIgnoreCase);
        }

        internal static bool TryNumber(string a, out double d)
        {
            return double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        internal static bool TryPoint(string a, out V3 p)
        {
            string[] parts = a.Split(',');
            double x = 0, y = 0, z = 0;
            bool ok = parts.Length == 3 && TryNumber(parts[0], out x) && TryNumber(parts[1], out y) && TryNumber(parts[2], out z);
            p = new V3(x, y, z);
            return ok;
        }

        internal static void Print(string s)
        {
            RhUtil.RhinoApp().Print(s);
        }
    }

    public interface IRhinoGet
    {
        enum result { no_result, cancel, nothing, option, number, point, @object }
    }

    public interface IRhinoCommandOption
    {
        double m_number_option_value { get; }
        int m_list_option_current { get; }
        int m_option_index { get; }
    }

    public class MRhinoCommandOptionName
    {
        internal readonly string english;

        public MRhinoCommandOptionName(string english)
        {
            this.english = english;
        }
    }

    public class MRhinoCommandOptionValue
    {
        internal readonly string english;

        public MRhinoCommandOptionValue(string english)
        {
            this.english = english;
        }
    }

    /// <summary>One command option of a getter and its current state; the last one picked is what Option() returns.</summary>
    internal sealed class CommandOption : IRhinoCommandOption
    {
        internal enum Kind { Plain, Valued, Toggle, List, Number }

        internal Kind kind;
        internal string name;
        internal int index;
        internal bool hidden;
        internal string[] values;
        internal int current;
        internal double number;
        internal bool integer;
        internal double lower, upper;
        internal string numberPrompt;
        internal MRhinoGet.DoubleOption doubleValue;
        internal MRhinoGet.IntegerOption integerValue;

        public double m_number_option_value { get { return number; } }
        public int m_list_option_current { get { return current; } }
        public int m_option_index { get { return index; } }

        internal string Shown()
        {
            switch (kind)
            {
                case Kind.Valued:
                case Kind.Toggle:
                case Kind.List:
                    return name + "=" + values[current];
                case Kind.Number:
                    return name + "=" + number.ToString(CultureInfo.InvariantCulture);
                default:
                    return name;
            }
        }
    }

    public class MRhinoGet : IRhinoGet, IDisposable
    {
        /// <summary>The command reads a toggle's state from its option index, so the stand-in keeps none here.</summary>
        public class BooleanOption
        {
            public BooleanOption(bool v)
            {
            }
        }

        public class DoubleOption
        {
            internal double value;

            public DoubleOption(double v)
            {
                value = v;
            }
        }

        public class IntegerOption
        {
            internal int value;

            public IntegerOption(int v)
            {
                value = v;
            }
        }

        private readonly List<CommandOption> options = new List<CommandOption>();
        private string prompt = string.Empty;
        private bool acceptNothing;
        private bool acceptNumber;
        private IRhinoGet.result result = IRhinoGet.result.no_result;
        private CommandOption chosen;
        private double number;
        internal On3dPoint point;

        internal MRhinoGet() { }

        public void SetCommandPrompt(string p) { prompt = p; }
        public void AcceptNothing(bool b) { acceptNothing = b; }
        public void AcceptNumber(bool b) { acceptNumber = b; }
        public void ClearCommandOptions() { options.Clear(); }

        public int AddCommandOption(MRhinoCommandOptionName name)
        {
            return Add(new CommandOption { kind = CommandOption.Kind.Plain, name = name.english });
        }

        /// <summary>An option shown with a value; a hidden one is not listed in the prompt but can still be picked.</summary>
        public int AddCommandOption(MRhinoCommandOptionName name, MRhinoCommandOptionValue value, bool hidden)
        {
            return Add(new CommandOption { kind = CommandOption.Kind.Valued, name = name.english, values = new[] { value.english }, hidden = hidden });
        }

        public int AddCommandOptionInteger(MRhinoCommandOptionName name, IntegerOption value, string prompt, double lower, double upper)
        {
            return Add(new CommandOption
            {
                kind = CommandOption.Kind.Number, name = name.english, number = value.value, integer = true,
                lower = lower, upper = upper, numberPrompt = prompt, integerValue = value
            });
        }

        public int AddCommandOptionList(MRhinoCommandOptionName name, MRhinoCommandOptionValue[] values, int current)
        {
            string[] names = Array.ConvertAll(values, v => v.english);
            return Add(new CommandOption { kind = CommandOption.Kind.List, name = name.english, values = names, current = current });
        }

        public int AddCommandOptionNumber(MRhinoCommandOptionName name, DoubleOption value, string prompt, bool integer, double lower, double upper)
        {
            return Add(new CommandOption
            {
                kind = CommandOption.Kind.Number, name = name.english, number = value.value, integer = integer,
                lower = lower, upper = upper, numberPrompt = prompt, doubleValue = value
            });
        }

        /// <summary>The last argument is accepted as given; nothing here reads it.</summary>
        public int AddCommandOptionNumber(MRhinoCommandOptionName name, DoubleOption value, string prompt, bool integer, double lower, double upper, int optionIndex)
        {
            return AddCommandOptionNumber(name, value, prompt, integer, lower, upper);
        }

        public int AddCommandOptionToggle(MRhinoCommandOptionName name, MRhinoCommandOptionValue off, MRhinoCommandOptionValue on, bool current)
        {
            return AddCommandOptionToggle(name, off, on, current, null);
        }

        public int AddCommandOptionToggle(MRhinoCommandOptionName name, MRhinoCommandOptionValue off, MRhinoCommandOptionValue on, bool current, BooleanOption value)
        {
            return Add(new CommandOption
            {
                kind = CommandOption.Kind.Toggle, name = name.english, values = new[] { off.english, on.english },
                current = current ? 1 : 0
            });
        }

        /// <summary>Option indices count from 1 in the order options were added since the last clear.</summary>
        private int Add(CommandOption option)
        {
            option.index = options.Count + 1;
            options.Add(option);
            return option.index;
        }

        public IRhinoCommandOption Option() { return chosen; }
        public double Number() { return number; }
        public On3dPoint Point() { return point == null ? null : new On3dPoint(point); }
        public IRhinoGet.result GetResult() { return result; }

        public IRhinoCommand.result CommandResult()
        {
            switch (result)
            {
                case IRhinoGet.result.cancel:
                    return IRhinoCommand.result.cancel;
                case IRhinoGet.result.nothing:
                    return IRhinoCommand.result.nothing;
                default:
                    return IRhinoCommand.result.success;
            }
        }

        public void Dispose()
        {
            options.Clear();
        }

        /// <summary>A point answer, for the getters that take points; false when this one does not.</summary>
        internal virtual bool TakePoint(V3 p)
        {
            return false;
        }

        /// <summary>An "@id,..." answer, for the getters that take objects; null when it is not taken.</summary>
        internal virtual IRhinoGet.result? TakeObjects(string ids)
        {
            AnswerQueue.Print("Objects are not an answer here.\n");
            return null;
        }

        /// <summary>What the get gives when no answer is left: Enter.</summary>
        internal virtual IRhinoGet.result NoAnswer()
        {
            return Enter();
        }

        private IRhinoGet.result Enter()
        {
            return acceptNothing ? IRhinoGet.result.nothing : IRhinoGet.result.cancel;
        }

        /// <summary>Shows the prompt and takes answers until one ends the get.</summary>
        internal IRhinoGet.result Ask()
        {
            chosen = null;
            while (true)
            {
                StringBuilder line = new StringBuilder(prompt);
                List<string> shown = options.FindAll(o => !o.hidden).ConvertAll(o => o.Shown());
                if (shown.Count > 0)
                {
                    line.Append(" ( ").Append(string.Join("  ", shown.ToArray())).Append(" )");
                }
                AnswerQueue.Print(line.Append(": ").ToString());
                string a;
                if (!AnswerQueue.TryDequeue(out a))
                {
                    AnswerQueue.Print("(no answer left)\n");
                    return result = NoAnswer();
                }
                AnswerQueue.Print(a + "\n");
                double d;
                V3 p;
                if (AnswerQueue.IsEnter(a))
                {
                    return result = Enter();
                }
                if (AnswerQueue.IsCancel(a))
                {
                    return result = IRhinoGet.result.cancel;
                }
                if (a.StartsWith("@"))
                {
                    IRhinoGet.result? taken = TakeObjects(a.Substring(1));
                    if (taken.HasValue)
                    {
                        return result = taken.Value;
                    }
                }
                else if (AnswerQueue.TryPoint(a, out p))
                {
                    if (TakePoint(p))
                    {
                        return result = IRhinoGet.result.point;
                    }
                    AnswerQueue.Print("A point is not an answer here.\n");
                }
                else if (AnswerQueue.TryNumber(a, out d))
                {
                    if (acceptNumber)
                    {
                        number = d;
                        return result = IRhinoGet.result.number;
                    }
                    AnswerQueue.Print("A number is not an answer here.\n");
                }
                else if (TakeOption(a))
                {
                    return result = IRhinoGet.result.option;
                }
            }
        }

        /// <summary>True when the answer picks an option and changes it; the reason is printed when it does not fit.</summary>
        private bool TakeOption(string a)
        {
            int eq = a.IndexOf('=');
            string name = eq < 0 ? a : a.Substring(0, eq).Trim();
            string value = eq < 0 ? null : a.Substring(eq + 1).Trim();
            CommandOption o = options.Find(x => string.Equals(x.name, name, StringComparison.OrdinalIgnoreCase));
            if (o == null)
            {
                AnswerQueue.Print(string.Format("Unknown option: {0}\n", name));
                return false;
            }
            if (value == null && (o.kind == CommandOption.Kind.List || o.kind == CommandOption.Kind.Number))
            {
                AnswerQueue.Print((o.kind == CommandOption.Kind.List ? "Choose " + o.name + " ( " + string.Join("  ", o.values) + " )" : o.numberPrompt) + ": ");
                if (!AnswerQueue.TryDequeue(out value))
                {
                    AnswerQueue.Print("(no answer left)\n");
                    return false;
                }
                AnswerQueue.Print(value + "\n");
            }
            switch (o.kind)
            {
                case CommandOption.Kind.Plain:
                case CommandOption.Kind.Valued:
                    if (value != null && (o.kind == CommandOption.Kind.Plain || !string.Equals(value, o.values[0], StringComparison.OrdinalIgnoreCase)))
                    {
                        AnswerQueue.Print(string.Format("{0} takes no value {1}.\n", o.name, value));
                        return false;
                    }
                    break;
                case CommandOption.Kind.Toggle:
                case CommandOption.Kind.List:
                    int position = value == null ? 1 - o.current : Array.FindIndex(o.values, v => string.Equals(v, value, StringComparison.OrdinalIgnoreCase));
                    double listed;
                    if (position < 0 && o.kind == CommandOption.Kind.List && AnswerQueue.TryNumber(value, out listed) && listed == Math.Floor(listed) && listed >= 0 && listed < o.values.Length)
                    {
                        position = (int)listed;
                    }
                    if (position < 0)
                    {
                        AnswerQueue.Print(string.Format("{0} has no value {1}.\n", o.name, value));
                        return false;
                    }
                    if (o.kind == CommandOption.Kind.Toggle && position == o.current)
                    {
                        return false;
                    }
                    o.current = position;
                    break;
                case CommandOption.Kind.Number:
                    double d;
                    if (!AnswerQueue.TryNumber(value, out d) || d < o.lower || d > o.upper || (o.integer && d != Math.Floor(d)))
                    {
                        AnswerQueue.Print(string.Format("{0} takes {1} from {2} to {3}, not {4}.\n", o.name, o.integer ? "a whole number" : "a number",
                            o.lower.ToString(CultureInfo.InvariantCulture), o.upper.ToString(CultureInfo.InvariantCulture), value));
                        return false;
                    }
                    o.number = d;
                    number = d;
                    if (o.doubleValue != null)
                    {
                        o.doubleValue.value = d;
                    }
                    if (o.integerValue != null)
                    {
                        o.integerValue.value = (int)d;
                    }
                    break;
            }
            chosen = o;
            return true;
        }
    }

    public interface IRhinoGetObject
    {
        [Flags]
        enum GEOMETRY_TYPE_FILTER
        {
            point_object = 1,
            curve_object = 2,
            surface_object = 4,
            polysrf_object = 8,
            mesh_object = 16,
            polyedge_object = 32,
            polysrf_filter = surface_object | polysrf_object
        }

        [Flags]
        enum GEOMETRY_ATTRIBUTE_FILTER { closed_curve = 1, open_curve = 2, closed_mesh = 4, open_mesh = 8 }
    }

    /// <summary>
    /// Gets objects of the active document. The geometry filter (none set: any object) and attribute filter (none
    /// set: no condition) are applied by CustomGeometryFilter, which a subclass can narrow further.
    /// </summary>
    public class MRhinoGetObject : MRhinoGet, IRhinoGetObject
    {
        private IRhinoGetObject.GEOMETRY_TYPE_FILTER typeFilter;
        private IRhinoGetObject.GEOMETRY_ATTRIBUTE_FILTER attributeFilter;
        private readonly List<MRhinoObjRef> picked = new List<MRhinoObjRef>();
        private int min, max;

        public MRhinoGetObject() { }

        public void SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER f) { typeFilter = f; }
        public void SetGeometryAttributeFilter(IRhinoGetObject.GEOMETRY_ATTRIBUTE_FILTER f) { attributeFilter = f; }

        // Objects are picked through the answer queue, not by clicking, so these interactive settings change nothing.
        public void EnableClearObjectsOnEntry(bool b) { }
        public void EnableDeselectAllBeforePostSelect(bool b) { }
        public void EnableGroupSelect(bool b) { }
        public void EnableHighlight(bool b) { }
        public void EnablePostSelect(bool b) { }
        public void EnablePreSelect(bool b) { }
        public void EnablePressEnterWhenDonePrompt(bool b) { }
        public void EnableUnselectObjectsOnExit(bool b) { }

        /// <summary>Exactly min objects.</summary>
        public IRhinoGet.result GetObjects(int min)
        {
            return GetObjects(min, min);
        }

        /// <summary>At least min objects and, when max is above 0, at most max.</summary>
        public IRhinoGet.result GetObjects(int min, int max)
        {
            this.min = min;
            this.max = max;
            picked.Clear();
            return Ask();
        }

        public int ObjectCount() { return picked.Count; }

        public MRhinoObjRef Object(int i)
        {
            return i >= 0 && i < picked.Count ? picked[i] : null;
        }

        /// <summary>
        /// The type and attribute filters. Breps count as surfaces when they have one face and as polysurfaces
        /// otherwise; polyedges are chains of brep edges, which no whole object is.
        /// </summary>
        public virtual bool CustomGeometryFilter(IRhinoObject rh_object, IOnGeometry geometry, OnCOMPONENT_INDEX component_index)
        {
            IRhinoGetObject.GEOMETRY_TYPE_FILTER kind = 0;
            switch (rh_object.ObjectType())
            {
                case IOn.object_type.point_object:
                    kind = IRhinoGetObject.GEOMETRY_TYPE_FILTER.point_object;
                    break;
                case IOn.object_type.curve_object:
                    kind = IRhinoGetObject.GEOMETRY_TYPE_FILTER.curve_object;
                    break;
                case IOn.object_type.mesh_object:
                    kind = IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object;
                    break;
                case IOn.object_type.brep_object:
                    kind = ((IOnBrep)geometry).m_F.Count() == 1 ? IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object : IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_object;
                    break;
            }
            if (typeFilter != 0 && (typeFilter & kind) == 0)
            {
                return false;
            }
            IOnCurve curve = geometry as IOnCurve;
            if (curve != null)
            {
                return Passes(curve.IsClosed(), IRhinoGetObject.GEOMETRY_ATTRIBUTE_FILTER.closed_curve, IRhinoGetObject.GEOMETRY_ATTRIBUTE_FILTER.open_curve);
            }
            IOnMesh mesh = geometry as IOnMesh;
            if (mesh != null)
            {
                return Passes(mesh.IsClosed(), IRhinoGetObject.GEOMETRY_ATTRIBUTE_FILTER.closed_mesh, IRhinoGetObject.GEOMETRY_ATTRIBUTE_FILTER.open_mesh);
            }
            return true;
        }

        /// <summary>No condition when neither flag is set; otherwise the flag for the geometry's state must be.</summary>
        private bool Passes(bool closed, IRhinoGetObject.GEOMETRY_ATTRIBUTE_FILTER closedFlag, IRhinoGetObject.GEOMETRY_ATTRIBUTE_FILTER openFlag)
        {
            if ((attributeFilter & (closedFlag | openFlag)) == 0)
            {
                return true;
            }
            return (attributeFilter & (closed ? closedFlag : openFlag)) != 0;
        }

        private bool Accepts(MRhinoObject obj)
        {
            return CustomGeometryFilter(obj, obj.Geometry(), new OnCOMPONENT_INDEX());
        }

        /// <summary>The listed objects, when all are in the document, accepted, and as many as asked for.</summary>
        internal override IRhinoGet.result? TakeObjects(string ids)
        {
            List<MRhinoObjRef> refs = new List<MRhinoObjRef>();
            foreach (string text in ids.Split(','))
            {
                Guid id;
                MRhinoObject obj = Guid.TryParse(text.Trim(), out id) ? RhUtil.RhinoApp().ActiveDoc().LookupObject(id) : null;
                if (obj == null || !Accepts(obj))
                {
                    AnswerQueue.Print(string.Format("{0} is not an object that can be picked here.\n", text.Trim()));
                    return null;
                }
                refs.Add(new MRhinoObjRef(obj));
            }
            if (refs.Count < min || (max > 0 && refs.Count > max))
            {
                AnswerQueue.Print(string.Format("{0} objects picked; {1} are asked for.\n", refs.Count, max > 0 ? min + " to " + max : "at least " + min));
                return null;
            }
            picked.AddRange(refs);
            return IRhinoGet.result.@object;
        }

        /// <summary>
        /// Every accepted object of the active document, in table order, the first max of them when max is above 0;
        /// fewer than min (or none) give Enter.
        /// </summary>
        internal override IRhinoGet.result NoAnswer()
        {
            foreach (MRhinoObject obj in RhUtil.RhinoApp().ActiveDoc().objects)
            {
                if ((max <= 0 || picked.Count < max) && Accepts(obj))
                {
                    picked.Add(new MRhinoObjRef(obj));
                }
            }
            if (picked.Count > 0 && picked.Count >= min)
            {
                AnswerQueue.Print(string.Format("({0} object{1} taken)\n", picked.Count, picked.Count == 1 ? "" : "s"));
                return IRhinoGet.result.@object;
            }
            picked.Clear();
            return base.NoAnswer();
        }
    }

    public class MRhinoGetOption : MRhinoGet
    {
        public MRhinoGetOption() { }

        public IRhinoGet.result GetOption()
        {
            return Ask();
        }

        /// <summary>Takes the same answers as GetOption.</summary>
        public IRhinoGet.result GetString()
        {
            return Ask();
        }
    }

    /// <summary>
    /// Gets a point. A constrained get moves the answer onto the constraint line; each point taken is also passed to
    /// DynamicDraw, as the cursor reaching it would be.
    /// </summary>
    public class MRhinoGetPoint : MRhinoGet
    {
        private readonly MRhinoViewport viewport = new MRhinoViewport();
        private V3? lineFrom, lineTo, basePoint;
        private bool showDistance;

        public MRhinoGetPoint() { }

        /// <summary>Keeps points on the line through from and to; false (no constraint) when they coincide.</summary>
        public bool Constrain(IOn3dPoint from, IOn3dPoint to)
        {
            lineFrom = new V3(from);
            lineTo = new V3(to);
            if ((lineTo.Value - lineFrom.Value).LengthSquared == 0.0)
            {
                lineFrom = lineTo = null;
                return false;
            }
            return true;
        }

        /// <summary>With showDistance, each point taken is reported with its distance from the base point.</summary>
        public void SetBasePoint(IOn3dPoint p, bool showDistance)
        {
            basePoint = new V3(p);
            this.showDistance = showDistance;
        }

        public IRhinoGet.result GetPoint()
        {
            return Ask();
        }

        /// <summary>Draws nothing: there is no screen here.</summary>
        public virtual void DynamicDraw(IntPtr hdc, MRhinoViewport vp, IOn3dPoint pt) { }

        internal override bool TakePoint(V3 p)
        {
            if (lineFrom.HasValue)
            {
                V3 d = lineTo.Value - lineFrom.Value;
                p = lineFrom.Value + d * (V3.Dot(p - lineFrom.Value, d) / d.LengthSquared);
            }
            point = p.ToPoint();
            DynamicDraw(IntPtr.Zero, viewport, point);
            if (showDistance && basePoint.HasValue)
            {
                AnswerQueue.Print(string.Format(CultureInfo.InvariantCulture, "Point {0},{1},{2}, distance {3}\n", p.X, p.Y, p.Z, (p - basePoint.Value).Length));
            }
            return true;
        }
    }

    /// <summary>The prompts for the circle getter.</summary>
    public class MArgsRhinoGetCircle
    {
        private string centerPrompt = "Center of circle";
        private string radiusPrompt = "Radius";
        private string diameterPrompt = "Diameter";

        public MArgsRhinoGetCircle() { }

        // Circles are read as centre and radius, so there is no deformed (elliptic) circle to allow.
        public void SetAllowDeformable(bool b) { }
        public void SetPrompt0(string p) { centerPrompt = p; }
        public void SetRadiusPrompt(string p) { radiusPrompt = p; }
        public void SetDiameterPrompt(string p) { diameterPrompt = p; }

        /// <summary>
        /// A centre point, then the radius: a number, a point (its distance from the centre in the circle's plane),
        /// or "Diameter=d" (or "Diameter" then d). The circle lies on the world XY directions through the centre.
        /// Enter, Cancel or no answer left cancel.
        /// </summary>
        internal IRhinoCommand.result Get(ref OnCircle circle)
        {
            V3 center = new V3();
            string a;
            while (true)
            {
                AnswerQueue.Print(centerPrompt + ": ");
                if (!Next(out a))
                {
                    return IRhinoCommand.result.cancel;
                }
                if (AnswerQueue.TryPoint(a, out center))
                {
                    break;
                }
                AnswerQueue.Print("A point is needed.\n");
            }
            OnPlane plane = new OnPlane(center.ToPoint(), new On3dVector(1, 0, 0), new On3dVector(0, 1, 0));
            while (true)
            {
                AnswerQueue.Print(radiusPrompt + " ( Diameter ): ");
                if (!Next(out a))
                {
                    return IRhinoCommand.result.cancel;
                }
                double d;
                V3 p;
                bool diameter = a.StartsWith("Diameter", StringComparison.OrdinalIgnoreCase);
                if (diameter)
                {
                    a = a.Substring("Diameter".Length).TrimStart('=', ' ');
                    if (a.Length == 0)
                    {
                        AnswerQueue.Print(diameterPrompt + ": ");
                        if (!Next(out a))
                        {
                            return IRhinoCommand.result.cancel;
                        }
                    }
                }
                if (AnswerQueue.TryNumber(a, out d))
                {
                    circle = new OnCircle(plane, diameter ? d / 2.0 : Math.Abs(d));
                    return IRhinoCommand.result.success;
                }
                if (!diameter && AnswerQueue.TryPoint(a, out p))
                {
                    double u, v;
                    plane.Coordinates(p, out u, out v);
                    circle = new OnCircle(plane, Math.Sqrt(u * u + v * v));
                    return IRhinoCommand.result.success;
                }
                AnswerQueue.Print("A number or a point is needed.\n");
            }
        }

        /// <summary>The next answer, echoed; false at Enter, Cancel or when none is left.</summary>
        private static bool Next(out string a)
        {
            if (!AnswerQueue.TryDequeue(out a))
            {
                AnswerQueue.Print("(no answer left)\n");
                return false;
            }
            AnswerQueue.Print(a + "\n");
            return !AnswerQueue.IsEnter(a) && !AnswerQueue.IsCancel(a);
        }
    }
}

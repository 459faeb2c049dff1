/*
 * Base class for the plug-in's Grasshopper components. It prefixes component names, guards every
 * solve and turns loading and runtime failures into component messages. It also builds icons and
 * HTML help with fallbacks. Subclasses put their work in SafeSolveInstance, which the sealed
 * SolveInstance calls only after a version check and application registration. Static helpers take
 * a list of mesh-like inputs, wrap each usable item as a read-only wesh, run a caller-supplied
 * operation on it and write the results to an output. When no item is a mesh, the whole list is
 * tried as a set of closed polylines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Weaverbird.CommonSupport;
using Weaverbird.Experience;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

namespace WeaverbirdBeakCommon
{
    public abstract class AWbComponent : GH_Component
    {
        protected static int OutputIndex = 0;
        /// <summary>
        /// Process-wide flag shared by all components, set once by MarkInitialized under the lock
        /// below.
        /// </summary>
        private static bool _initialized = false;
        private static object _initializationLock = new object();

        /// <summary>
        /// Each subclass does its solve here; anything it throws is caught and reported by
        /// SolveInstance.
        /// </summary>
        protected abstract void SafeSolveInstance(IGH_DataAccess DA);

        /// <summary>
        /// The prefix is added only when missing: "Tile" gains it, while the abbreviation "wbTile"
        /// is kept as is. The description gets the running assembly's version appended, and every
        /// component is filed under the "Wb" category.
        /// </summary>
        public AWbComponent(string sName, string sAbbreviation, string sDescription, string sSubCategory)
            : base(
                sName.StartsWith("Weaverbird") ? sName : "Weaverbird's " + sName,
                sAbbreviation.StartsWith("wb") ? sAbbreviation : "wb" + sAbbreviation,
                string.Format("{0}\n\nProvided by Weaverbird {1}.", sDescription, Assembly.GetExecutingAssembly().GetName().Version.ToString()),
                "Wb",
                sSubCategory)
        {
            // Called from every constructor, so it runs before any solve of the component.
            WeaverbirdLoader.EnsureAssemblyResolver();
        }

        public string ProperName
        {
            get
            {
                // Removes the possessive prefix the constructor adds, giving the bare name used in
                // the help heading; a null or empty name is returned unchanged.
                if (!string.IsNullOrEmpty(Name))
                {
                    return Name.Replace("Weaverbird's ", string.Empty);
                }
                return Name;
            }
        }

        protected override Bitmap Icon
        {
            get
            {
                // The image lookup sits in a separate method, so a failure to load what it depends
                // on is raised by that call inside this try, and the default icon is used instead.
                try
                {
                    return PostponeBindingMethod();
                }
                catch
                {
                    return base.Icon;
                }
            }
        }

        [Obsolete]
        protected sealed override Bitmap Internal_Icon_24x24
        {
            get
            {
                try
                {
                    return PostponeBindingMethod();
                }
                catch
                {
                    return base.Internal_Icon_24x24;
                }
            }
        }

        /// <summary>
        /// Does nothing for a null or empty list. Each item's result goes to the output tagged with
        /// the item's index i, and a polyline fallback result goes in at index 0. A null result
        /// from the operation leaves that slot unset.
        /// </summary>
        internal static void SetOutputsPerItem(IGH_DataAccess DA, List<object> items, int outputIndex, GH_Component component, Func<IReadOnlyWesh<Wb3fPoint>, IEnumerable> operation)
        {
            if (items == null || items.Count <= 0)
            {
                return;
            }

            // When Turtle is loaded, any item the wrapper recognises is processed on its own.
            // Unrecognised items are skipped, unless none were recognised; then the whole list is
            // retried as polylines.
            if (TurtleAvailability.IsTurtleLoaded)
            {
                bool anyWrapped = false;
                for (int i = 0; i < items.Count; i++)
                {
                    var wesh = WeshWrapper.WrapAsWesh(items[i]);
                    if (wesh != null)
                    {
                        var result = operation(wesh);
                        if (result != null)
                        {
                            DA.SetDataList(outputIndex, result, i);
                        }
                        anyWrapped = true;
                    }
                }
                if (!anyWrapped)
                {
                    var result = WrapPolylinesOrReport(items, component, operation);
                    if (result != null)
                    {
                        DA.SetDataList(outputIndex, result, 0);
                    }
                }
            }
            else
            {
                // Without Turtle, the first item, taken out of its Grasshopper goo, decides the
                // path for the whole list. If it is a Rhino mesh, only mesh items are processed
                // and the others are skipped without a message.
                object first = items[0];
                var firstGoo = first as IGH_Goo;
                if (firstGoo != null)
                {
                    first = firstGoo.ScriptVariable();
                }

                if (first is Rhino.Geometry.Mesh)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        object item = items[i];
                        var goo = item as IGH_Goo;
                        if (goo != null)
                        {
                            item = goo.ScriptVariable();
                        }
                        var mesh = item as Rhino.Geometry.Mesh;
                        if (mesh != null)
                        {
                            var result = operation((IReadOnlyWesh<Wb3fPoint>)Support.Wrap(mesh));
                            if (result != null)
                            {
                                DA.SetDataList(outputIndex, result, i);
                            }
                        }
                    }
                    return;
                }

                var polylinesResult = WrapPolylinesOrReport(items, component, operation);
                if (polylinesResult != null)
                {
                    DA.SetDataList(outputIndex, polylinesResult, 0);
                }
            }
        }

        /// <summary>
        /// On success the operation is applied once to all closed polylines together, after any
        /// skip warnings are posted on the component. On failure it returns null and posts a
        /// warning for an empty list or a single null item, or an error otherwise.
        /// </summary>
        private static IEnumerable WrapPolylinesOrReport(List<object> items, GH_Component component, Func<IReadOnlyWesh<Wb3fPoint>, IEnumerable> operation)
        {
            ReadOnlyPolylinesUnionWrapper polylines;
            string[] warnings;
            if (WrapPolyline(items, false, out polylines, out warnings))
            {
                if (warnings != null)
                {
                    foreach (var warning in warnings)
                    {
                        component.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, warning);
                    }
                }
                return operation(polylines);
            }

            if (items.Count == 0 || (items.Count == 1 && items[0] == null))
            {
                component.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input M failed to load a mesh or a group of polylines.");
            }
            else
            {
                component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input M must be made of meshes or list of closed polylines.");
            }
            return null;
        }

        /// <summary>
        /// Requires a non-empty list, since the first element is read unconditionally. The first
        /// element must be a polyline curve; otherwise false is returned without looking at the
        /// rest. With exception set, the first non-curve item throws instead of being recorded.
        /// Example: [polyline, point, polyline] with exception false gives a union of two polylines
        /// and one warning naming position 1.
        /// </summary>
        protected static bool WrapPolyline<T>(List<T> m, bool exception, out ReadOnlyPolylinesUnionWrapper mesh, out string[] warnings)
        {
            var warningList = new List<string>();

            object first = m[0];
            var firstGoo = first as IGH_Goo;
            if (firstGoo != null)
            {
                first = firstGoo.ScriptVariable();
            }

            var firstCurve = first as Rhino.Geometry.Curve;
            if (firstCurve != null && firstCurve.IsPolyline())
            {
                var polylines = new List<WbPolyline3fClosed>(m.Count);
                for (int i = 0; i < m.Count; i++)
                {
                    object item = m[i];
                    var goo = item as IGH_Goo;
                    if (goo != null)
                    {
                        item = goo.ScriptVariable();
                    }

                    var curve = item as Rhino.Geometry.Curve;
                    if (curve != null)
                    {
                        // Curves that cannot be imported as closed polylines are dropped without a
                        // warning; only items that are not curves at all produce one.
                        var polyline = Support.ImportClosed(curve);
                        if (polyline != null)
                        {
                            polylines.Add(polyline);
                        }
                    }
                    else
                    {
                        string warning = string.Format("Element at position {0} was skipped because it is not a polyline.", i.ToString());
                        if (exception)
                        {
                            throw new ArgumentException(warning);
                        }
                        warningList.Add(warning);
                    }
                }

                // Success needs at least one imported polyline. On success warnings is null when
                // nothing was skipped; on failure it is always an array, possibly empty.
                if (polylines.Count > 0)
                {
                    mesh = new ReadOnlyPolylinesUnionWrapper(polylines.ToArray());
                    warnings = warningList.Count == 0 ? null : warningList.ToArray();
                    return true;
                }
            }

            mesh = null;
            warnings = warningList.ToArray();
            return false;
        }

        /// <summary>
        /// Switches the input at index to list access. Returns true whenever that input exists,
        /// even if it was already a list. Returns false when the index is out of range or the
        /// change throws, and logs the exception in that case.
        /// </summary>
        internal static bool TrySetInputAccess(GH_ComponentParamServer paramServer, int index)
        {
            try
            {
                if (paramServer != null && paramServer.Input != null && paramServer.Input.Count > index)
                {
                    var param = paramServer.Input[index];
                    if (param != null && param.Access != GH_ParamAccess.list)
                    {
                        param.Access = GH_ParamAccess.list;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                WbLog.Instance.Add(ex);
                return false;
            }
        }

        /// <summary>
        /// Any failure, including an index out of range, is logged and returned as false rather
        /// than thrown.
        /// </summary>
        internal static bool TrySetInputDescription(IList<IGH_Param> inputs, int index, string description)
        {
            try
            {
                inputs[index].Description = description;
                return true;
            }
            catch (Exception ex)
            {
                WbLog.Instance.Add(ex);
                return false;
            }
        }

        protected sealed override string HtmlHelp_Source()
        {
            // If building the help page throws, Grasshopper's default help text is used instead.
            try
            {
                return BuildHtmlHelp();
            }
            catch
            {
                return base.HtmlHelp_Source();
            }
        }

        protected sealed override void SolveInstance(IGH_DataAccess DA)
        {
            // Order matters here. A core version mismatch stops the solve before the subclass
            // runs. Registration errors are swallowed so they cannot block solving. Only after
            // both steps is the subclass called.
            try
            {
                if (WeaverbirdLoader.IsCoreVersionMismatch())
                {
                    throw new WeaverbirdVersionMismatchException(WeaverbirdLoader.VersionMismatchMessage());
                }
                try
                {
                    WeaverbirdLoader.RegisterApplication();
                }
                catch
                {
                }
                MarkInitialized();
                SafeSolveInstance(DA);
            }
            catch (TypeLoadException ex)
            {
                // Type, initialisation and missing-member failures are reported with the
                // exception's own message. MissingMethodException and MissingFieldException derive
                // from MissingMemberException, so they must stay listed before it.
                AddLoadingError(ex);
            }
            catch (TypeInitializationException ex)
            {
                AddLoadingError(ex);
            }
            catch (MissingMethodException ex)
            {
                AddLoadingError(ex);
            }
            catch (MissingFieldException ex)
            {
                AddLoadingError(ex);
            }
            catch (MissingMemberException ex)
            {
                AddLoadingError(ex);
            }
            catch (Exception ex)
            {
                // Any other exception is reported with the message of its innermost exception, so
                // a wrapped error shows its underlying cause.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.GetType().Name + " - " + ex.GetBaseException().Message);
            }
        }

        /// <summary>
        /// Double-checked locking: the unlocked test skips the lock once the flag is set, and the
        /// second test is made while holding the lock. Any error is swallowed so it cannot stop a
        /// solve.
        /// </summary>
        private static void MarkInitialized()
        {
            try
            {
                if (!_initialized)
                {
                    lock (_initializationLock)
                    {
                        if (!_initialized)
                        {
                            _initialized = true;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private void AddLoadingError(Exception ex)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.GetType().Name + " - " + ex.Message);
        }

        private string BuildHtmlHelp()
        {
            // Assembles the page in this order: a breadcrumb of category, subcategory and
            // nickname; a heading with the 24-pixel image and bare name; the description; input
            // and output tables; and a footer with a support mail link, whose body lists the
            // plug-in, Grasshopper, Rhino, .NET and OS versions, plus a website link.
            var writer = new HtmlWriter("Help file for " + Name, null, HtmlCss.Standard, null);
            writer.AddOpenTag("body");
            writer.AddClosedTag("div", "class=\"small\"", Category + " &raquo; " + SubCategory + " &raquo; " + NickName);
            writer.AddOpenTag("h2");
            writer.AddImageTag(WbSystemProperties.GetImageFor(GetType().Name), GetType().Name, 24, 24);
            writer.AddLine(ProperName);
            // Closes the h2 opened above, so the description sits outside the heading.
            writer.CloseLastTag();
            writer.AddClosedTag("div", "class=\"medium\"", Description);

            writer.AddLine().AddClosedTag("hr").AddLine();
            AppendParameterTable(writer, "Input parameters:", Params.Input);

            writer.AddLine().AddClosedTag("hr").AddLine();
            AppendParameterTable(writer, "Output parameters:", Params.Output);

            writer.AddLine().AddClosedTag("hr").AddLine();
            string supportNote = ". Please send the data provided if it might help solving the problem at hand";
            writer.AddOpenTag("div", "class=\"mPale\"", writer.Generator + " help file.");
            writer.AddClosedTag("a",
                "title=\"Mail the developer for support about this command" + supportNote +
                ".\" href=\"mailto:support@weaverbird.example?subject=" + NickName +
                " command help&amp;body=This is a list of program versions. No other data is collected. Wb " +
                RhinoEnvironment.WeaverbirdVersion.ToString(3) +
                ", gh " + RhinoEnvironment.GrasshopperVersion +
                ", rh " + RhinoEnvironment.RhinoVersion +
                ", .net " + RhinoEnvironment.DotNetVersion +
                ", os " + RhinoEnvironment.OperatingSystemName +
                ".&amp;body=I was trying to... (the file is attached).\"",
                "contact").AddLine();
            writer.AddClosedTag("a",
                "title=\"Visit the webpage of this command for additional updated information, or reading and leaving comments.\" href=\"http://www.weaverbird.example/weaverbird/\" target=\"_blank\"",
                "website");
            // Closes the footer div that was opened with the generator text.
            writer.CloseLastTag();

            return writer.ToString();
        }

        /// <summary>
        /// Writes a titled table with one row per parameter: the nickname in the first cell, then
        /// name, type and description in the second. An empty list shows "None" instead of a table.
        /// </summary>
        private static void AppendParameterTable(HtmlWriter writer, string title, IList<IGH_Param> parameters)
        {
            writer.AddClosedTag("div", "class=\"small\"", title);
            if (parameters.Count > 0)
            {
                writer.AddOpenTag("table", "border=\"0\" cellspacing=\"1\" cellpadding=\"2\"");
                foreach (var param in parameters)
                {
                    writer.AddOpenTag("tr");
                    writer.AddOpenTag("td", "valign=\"top\" class=\"medium\"");
                    writer.AddLine(param.NickName);
                    writer.CloseLastTag();
                    writer.AddOpenTag("td", "class=\"mPale\"");
                    writer.AddLine(param.Name + " <em>(" + param.TypeName + ")</em>");
                    writer.AddClosedTag("br");
                    writer.AddLine(HtmlWriter.ParseTextIntoHtml(param.Description));
                    // These two closes end the description cell and then the row, leaving the
                    // table open for the next parameter.
                    writer.CloseLastTag();
                    writer.CloseLastTag();
                }
                writer.CloseLastTag();
            }
            else
            {
                writer.AddClosedTag("div", "class=\"medium\"", "None");
            }
        }

        private Bitmap PostponeBindingMethod()
        {
            // The image is looked up by the runtime type name, so each subclass gets the image
            // registered under its own class name.
            string typeName = GetType().Name;
            return WbSystemProperties.GetImageFor(typeName);
        }
    }
}

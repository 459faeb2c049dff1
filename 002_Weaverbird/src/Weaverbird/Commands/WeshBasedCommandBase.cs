/*
 * Lets the user pick meshes and closed polylines in Rhino, then passes each picked shape to the
 * subclass's BakeMesh and adds the result to the document or replaces the source with it. A prompt
 * loop offers refinement level, naked-edge mode, replace toggle and any subclass options, and
 * stores each choice in PluginSettings.Instance until objects are picked or Enter is pressed.
 * Picked objects are sorted into mesh wrappers and a list of polylines, and all the polylines
 * become one combined shape. Attribute or object-reference lists are kept index-aligned with the
 * shapes so that the baking loop can place each result. An ESC watcher, with one ThreadPolice per
 * shape, lets the user stop a long bake.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using RMA.OpenNURBS;
using RMA.Rhino;
using Weaverbird.Commands.InventoryAndTraits;
using Weaverbird.Commands.NakedEdgesImpact;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Experience;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Experience.Report;
using Weaverbird.Experience.Script;
using Weaverbird.Experience.Script.SetupControlers;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Properties;
using Weaverbird.Scripting;
using Weaverbird.Threading;
using Weaverbird.Wrappers.Weshes;
namespace Weaverbird.Commands
{
    /// <summary>
    /// Subclasses supply BakeMesh and may change the two level limits or add prompt options through
    /// the three virtual hooks at the end of the class.
    /// </summary>
    public abstract class WeshBasedCommandBase : WbCommandBase
    {
        private const bool SupportsSmoothDefault = true;
        /// <summary>
        /// When false, the NakedEdges option is not offered and BakeMesh receives (ENakedEdge)(-1)
        /// instead of the stored Smooth setting.
        /// </summary>
        private bool supportsSmooth;
        /// <summary>
        /// A null return counts the shape as failed and adds nothing to the document; police
        /// carries the ESC cancel request into the bake.
        /// </summary>
        internal abstract IOnBakeable BakeMesh(
            IReadOnlyWesh<Wb3fPoint> wesh,
            int level,
            ENakedEdge nakedEdge,
            ThreadPolice police);
        public WeshBasedCommandBase()
            : this(SupportsSmoothDefault)
        {
        }
        public WeshBasedCommandBase(bool supportsSmooth)
        {
            this.supportsSmooth = supportsSmooth;
        }
        /// <summary>
        /// The stored level is capped by MaximumAbsoluteSubDLevel; for example, a stored 12 with
        /// the default cap of 9 reads as 9, while the stored value stays 12.
        /// </summary>
        protected int CurrentLevel
        {
            get
            {
                int level;
                try
                {
                    level = PluginSettings.Instance.Level;
                }
                catch (Exception ex)
                {
                    // Fallback used when the exception filter accepts the error; any other
                    // exception is rethrown with its stack intact.
                    level = 1;
                    if (!ExceptionsFilters.HandleBadManualReconfiguration(ex))
                    {
                        throw;
                    }
                }
                return Math.Min(level, this.MaximumAbsoluteSubDLevel);
            }
            set
            {
                // Saves at once, unlike the option loop, which assigns Level without calling Save.
                PluginSettings.Instance.Level = value;
                PluginSettings.Instance.Save();
            }
        }
        /// <summary>
        /// Upper bound of the Level option range and the cap applied by CurrentLevel; a value of 1
        /// hides the Level option entirely.
        /// </summary>
        protected virtual int MaximumAbsoluteSubDLevel
        {
            get
            {
                return 9;
            }
        }
        /// <summary>
        /// Above this level the user must confirm, and a stored level above it is reset to 1 when
        /// the command starts.
        /// </summary>
        protected virtual int MaximumThresholdAlertLevel
        {
            get
            {
                return 4;
            }
        }
        internal override IRhinoCommand.result ExecuteCommand(IRhinoCommandContext context)
        {
            using (PolylineOrClosedFilter c = new PolylineOrClosedFilter(true))
            {
                c.SetCommandPrompt(string.Format("Please select meshes to apply the {0} command to", this.EnglishCommandName()));
                // With the default threshold of 4, a stored level of 6 becomes 1 here, and the
                // setter saves it before the prompt appears.
                if (this.CurrentLevel > this.MaximumThresholdAlertLevel)
                {
                    this.CurrentLevel = 1;
                }

                // Options are cleared and rebuilt on each pass so their shown defaults match the
                // settings changed on the previous pass.
                while (true)
                {
                    c.ClearCommandOptions();
                    MRhinoCommandOptionName RhinoCommandOptionName_Level = new MRhinoCommandOptionName("Level");
                    MRhinoCommandOptionName RhinoCommandOptionName_NakedEdges = new MRhinoCommandOptionName("NakedEdges");
                    MRhinoCommandOptionName RhinoCommandOptionName_Replace = new MRhinoCommandOptionName("Replace");
                    MRhinoCommandOptionValue RhinoCommandOptionValue_yes = new MRhinoCommandOptionValue("Yes");
                    MRhinoCommandOptionValue RhinoCommandOptionValue_no = new MRhinoCommandOptionValue("No");
                    MRhinoCommandOptionValue[] RhinoCommandOptionValues = GetOptionValues<ENakedEdge>();
                    c.EnablePostSelect(true);
                    c.EnablePreSelect(true);
                    // Pressing Enter with nothing selected returns nothing and leaves the loop;
                    // with no objects, both lists stay empty and the command reports failure.
                    c.AcceptNothing(true);
                    c.EnablePressEnterWhenDonePrompt(false);
                    c.EnableHighlight(true);

                    int option_Level = -1;
                    // The range is 0 to MaximumAbsoluteSubDLevel; while the option is absent,
                    // option_Level stays -1 and matches no picked index.
                    if (this.MaximumAbsoluteSubDLevel != 1)
                    {
                        option_Level = c.AddCommandOptionNumber(RhinoCommandOptionName_Level, new MRhinoGet.DoubleOption((double)this.CurrentLevel), "Please insert refinement level", true, 0.0, (double)this.MaximumAbsoluteSubDLevel, 0);
                    }
                    int option_NakedEdges = -1;
                    if (this.supportsSmooth)
                    {
                        option_NakedEdges = c.AddCommandOptionList(RhinoCommandOptionName_NakedEdges, RhinoCommandOptionValues, PluginSettings.Instance.Smooth);
                    }
                    int option_Replace = c.AddCommandOptionToggle(RhinoCommandOptionName_Replace, RhinoCommandOptionValue_no, RhinoCommandOptionValue_yes, PluginSettings.Instance.Replace);
                    this.AddOptions(c);

                    // At least one object is required, and a maximum of 0 sets no upper limit on
                    // how many can be picked.
                    IRhinoGet.result objects = c.GetObjects(1, 0);
                    if (objects == IRhinoGet.result.@object || objects == IRhinoGet.result.nothing)
                    {
                        break;
                    }

                    if (objects == IRhinoGet.result.option)
                    {
                        if (this.MaximumAbsoluteSubDLevel > 1 && c.Option().m_option_index == option_Level)
                        {
                            // The number is truncated, so an entry of 2.7 becomes level 2.
                            int chosenLevel = (int)c.Number();
                            // With a threshold of 4, choosing 6 opens a second prompt with
                            // Continue, Use_1 and Use_4.
                            if (chosenLevel > this.MaximumThresholdAlertLevel)
                            {
                                bool proceed = false;
                                using (MRhinoGetOption level = new MRhinoGetOption())
                                {
                                    MRhinoCommandOptionName name = new MRhinoCommandOptionName("Continue");
                                    level.SetCommandPrompt(string.Format("Level higher than {0} might take a long time to compute", this.MaximumThresholdAlertLevel.ToString()));
                                    level.AddCommandOption(name);
                                    int use_1_option = level.AddCommandOption(new MRhinoCommandOptionName("Use_1"));
                                    int use_x_option = level.AddCommandOption(new MRhinoCommandOptionName(string.Format("Use_{0}", this.MaximumThresholdAlertLevel.ToString())));
                                    // Anything but an option pick sets proceed and goes back to
                                    // the option prompt; the chosen level is then never stored,
                                    // so the earlier setting stays.
                                    IRhinoGet.result result = level.GetOption();
                                    if (result != IRhinoGet.result.option)
                                    {
                                        proceed = true;
                                    }
                                    else
                                    {
                                        int option_index = level.Option().m_option_index;
                                        // Use_1 and Use_4 lower the level; Continue leaves it
                                        // unchanged; in each case the value is then stored below.
                                        if (option_index == use_1_option)
                                        {
                                            chosenLevel = 1;
                                        }
                                        else if (option_index == use_x_option)
                                        {
                                            chosenLevel = this.MaximumThresholdAlertLevel;
                                        }
                                    }
                                }
                                if (proceed)
                                {
                                    continue;
                                }
                            }
                            // The new level is kept in the settings object without Save; the next
                            // pass shows it as the default.
                            PluginSettings.Instance.Level = chosenLevel;
                            continue;
                        }
                        if (this.supportsSmooth && c.Option().m_option_index == option_NakedEdges)
                        {
                            PluginSettings.Instance.Smooth = c.Option().m_list_option_current;
                            continue;
                        }
                        if (c.Option().m_option_index == option_Replace)
                        {
                            // Each pick of the toggle flips the stored value, whichever side was
                            // clicked.
                            PluginSettings.Instance.Replace = !PluginSettings.Instance.Replace;
                            continue;
                        }
                        // Indexes not handled above belong to options added by the subclass in
                        // AddOptions.
                        this.ChangeOptions(c, c.Option().m_option_index);
                    }
                    else if (c.CommandResult() != IRhinoCommand.result.success)
                    {
                        // Reached for results other than object, nothing or option when the
                        // command did not succeed, such as a cancel.
                        return WbPrompt.Cancel(this.EnglishCommandName(), "no mesh selected");
                    }
                    // Only paths that reach the end of the loop body call this; the continue
                    // statements above skip it.
                    this.DisposeOptions(c);
                }

                // Counts shapes whose BakeMesh returned null.
                int item = 0;
                // list holds one shape per bake: each usable mesh, plus one combined shape for all
                // polylines, which is added last.
                List<IReadOnlyWesh<Wb3fPoint>> list = new List<IReadOnlyWesh<Wb3fPoint>>();
                // Collected polylines are merged into a single shape after the selection loop.
                List<WbPolyline3fClosed> list2 = new List<WbPolyline3fClosed>();
                // Used when not replacing: source attributes for each shape, index-aligned with
                // list.
                List<IOn3dmObjectAttributes> list3 = null;
                // Used when replacing: curve references deleted after baking, since their combined
                // result is added rather than replaced.
                List<MRhinoObjRef> list4 = null;
                // Used when replacing: the source reference for each shape, index-aligned with
                // list, with null for the combined polyline shape.
                List<MRhinoObjRef> list5 = null;
                if (PluginSettings.Instance.Replace)
                {
                    list4 = new List<MRhinoObjRef>();
                    list5 = new List<MRhinoObjRef>();
                }
                else
                {
                    list3 = new List<IOn3dmObjectAttributes>();
                }

                for (int k = 0; k < c.ObjectCount(); k++)
                {
                    MRhinoObjRef mRhinoObjRef = c.Object(k);
                    if (mRhinoObjRef.GeometryType() == IRhinoObject.GEOMETRY_TYPE.mesh_object)
                    {
                        IOnMesh onMesh = mRhinoObjRef.Mesh();
                        // A mesh that cannot be extracted adds no entry to any list, so the index
                        // alignment holds.
                        if (onMesh == null)
                        {
                            WbPrompt.Comment(new string[]
                            {
                            "Cannot extract one mesh"
                            });
                        }
                        else
                        {
                            // A non-manifold mesh is still baked; only a note is printed.
                            if (!onMesh.IsManifold(true))
                            {
                                WbPrompt.Comment(new string[]
                                {
                                "One mesh is non-2-manifold. The outcome might have wrong normals somewhere"
                                });
                            }
                            list.Add(Support.WrapMeshGeometry(onMesh));
                            if (PluginSettings.Instance.Replace)
                            {
                                list5.Add(mRhinoObjRef);
                            }
                            else
                            {
                                list3.Add(new On3dmObjectAttributes(mRhinoObjRef.Object().Attributes()));
                            }
                        }
                    }
                    else
                    {
                        // Other geometry is kept only if it imports as a closed polyline; anything
                        // else is skipped without a message.
                        IOnGeometry onGeometry = mRhinoObjRef.Geometry();
                        WbPolyline3fClosed wbPolyline3fClosed;
                        if (onGeometry == null)
                        {
                            WbPrompt.Comment(new string[]
                            {
                            "Cannot extract one curve"
                            });
                        }
                        else if (Support.TryImportPolyline(onGeometry, out wbPolyline3fClosed))
                        {
                            list2.Add(wbPolyline3fClosed);
                            if (PluginSettings.Instance.Replace)
                            {
                                list4.Add(mRhinoObjRef);
                            }
                        }
                    }
                }

                if (list2.Count > 0)
                {
                    list.Add(new ReadOnlyPolylinesUnionWrapper(list2.ToArray()));
                    if (PluginSettings.Instance.Replace)
                    {
                        // The null makes the bake loop add this result instead of replacing an
                        // object.
                        list5.Add(null);
                    }
                    else
                    {
                        On3dmObjectAttributes onAttributes = new On3dmObjectAttributes();
                        // The combined shape has no single source object, so the document's
                        // default attributes are used.
                        RhUtil.RhinoApp().ActiveDoc().GetDefaultObjectAttributes(ref onAttributes);
                        list3.Add(onAttributes);
                    }
                }

                // One watcher serves all shapes; each pass subscribes a new handler bound to its
                // own police, and all of them stay subscribed until the finally block.
                CancelKeyWatcher eventHandler = new CancelKeyWatcher();
                try
                {
                    for (int j = 0; j < list.Count; j++)
                    {
                        Stopwatch stopwatch = null;
                        ThreadPolice continueRequest = new EscInterceptor(true);
                        RhUtil.RhinoApp().Print("Weaverbird is working... Press ESC to cancel.\n");
                        Instance_KeyIntercepted_Class interceptor = new Instance_KeyIntercepted_Class();
                        interceptor.ContinueRequest = continueRequest;
                        eventHandler.KeyIntercepted += new CancelKeyWatcher.CancelKeyHandler(interceptor.Instance_KeyIntercepted);
                        // Timing is only reported for stored levels above 3; this reads the raw
                        // stored level, not the capped CurrentLevel.
                        if (PluginSettings.Instance.Level > 3)
                        {
                            stopwatch = Stopwatch.StartNew();
                        }
                        IOnBakeable onBakeable;
                        try
                        {
                            onBakeable = this.BakeMesh(list[j], this.CurrentLevel, this.supportsSmooth ? ((ENakedEdge)PluginSettings.Instance.Smooth) : ((ENakedEdge)(-1)), continueRequest);
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                // A copy of the shape is attached to reportable exceptions; the
                                // empty catch keeps any failure of this step, such as a duplicate
                                // key in Data, from hiding the original exception rethrown below.
                                if (ex.ShouldBeReported())
                                {
                                    ex.Data.Add("WB_WESH_CONTENT", new Wesh(list[j]));
                                }
                            }
                            catch
                            {
                            }
                            throw;
                        }
                        // The failure is counted and the loop continues with the next shape.
                        if (onBakeable == null)
                        {
                            item++;
                        }
                        else
                        {
                            if (stopwatch != null)
                            {
                                stopwatch.Stop();
                                WbPrompt.Comment(new string[]
                                {
                                "One mesh done, it took " + stopwatch.ElapsedMilliseconds + " milliseconds"
                                });
                            }
                            if (PluginSettings.Instance.Replace)
                            {
                                IRhinoObject[] array;
                                if (list5[j] != null)
                                {
                                    // The result takes the place of the source object; the
                                    // returned objects are then selected, and null entries are
                                    // skipped.
                                    array = onBakeable.ReplaceInDoc(list5[j], context.m_doc);
                                }
                                else
                                {
                                    array = onBakeable.AddInDoc(context.m_doc, null);
                                }
                                for (int i = 0; i < array.Length; i++)
                                {
                                    if (array[i] != null)
                                    {
                                        array[i].Select();
                                    }
                                }
                            }
                            else
                            {
                                // The result is added with the attributes copied from its source
                                // mesh, or with default attributes for the combined shape.
                                IRhinoObject[] array = onBakeable.AddInDoc(context.m_doc, list3[j]);
                                for (int i = 0; i < array.Length; i++)
                                {
                                    if (array[i] != null)
                                    {
                                        array[i].Select();
                                    }
                                }
                            }
                            WbPrompt.Comment(new string[]
                            {
                            PluginSettings.Instance.Replace ? "Replaced " : "Added ",
                            "one mesh"
                            });
                        }
                    }
                }
                finally
                {
                    // Runs even when a bake throws, so the watcher is stopped and released on
                    // every exit from the loop.
                    eventHandler.Stop();
                    eventHandler.Dispose();
                }

                // The source curves are removed only in replace mode and only after every shape
                // has been baked.
                if (PluginSettings.Instance.Replace && list4.Count > 0)
                {
                    for (int i = 0; i < list4.Count; i++)
                    {
                        context.m_doc.DeleteObject(list4[i]);
                    }
                }
                context.m_doc.Redraw();
                IRhinoCommand.result result4;
                // Meshes made are counted per baked shape of list, less the failed ones: the curve
                // union is a single shape, so three curves that bake well give one mesh from 3
                // selected, and the command fails only when no shape baked.
                if (item < list.Count)
                {
                    // For example, 2 meshes and 3 curves picked with one failed bake gives
                    // list.Count 3 and item 1, so the message says 2 meshes from 5 objects, with
                    // "One object failed." appended straight after the full stop.
                    result4 = WbPrompt.GoodResult(string.Format("{0} {1} {2} from {3} selected.{4}", new object[]
                    {
                        this.EnglishCommandName(),
                        PluginSettings.Instance.Replace ? "replaced and made" : "added",
                        (list.Count - item == 1) ? "one mesh" : (list.Count - item + " meshes"),
                        (c.ObjectCount() == 1) ? "one object" : (c.ObjectCount() + " objects"),
                        (item != 0) ? ((item == 1) ? "One object failed." : (item + " objects failed.")) : string.Empty
                    }), new string[0]);
                }
                else
                {
                    result4 = WbPrompt.Failure(new string[]
                    {
                        string.Format("The {0} command did not complete", this.EnglishCommandName())
                    });
                }
                return result4;
            }
        }
        /// <summary>
        /// Hook for adding subclass options; it runs on every pass, after the built-in options.
        /// </summary>
        protected virtual void AddOptions(MRhinoGetObject go)
        {
        }
        /// <summary>
        /// Receives the index of any picked option that the built-in checks did not match.
        /// </summary>
        protected virtual void ChangeOptions(MRhinoGetObject go, int index)
        {
        }
        /// <summary>
        /// Hook called at the end of a loop pass that did not continue, such as after
        /// ChangeOptions.
        /// </summary>
        protected virtual void DisposeOptions(MRhinoGetObject go)
        {
        }
        /// <summary>
        /// Connects one key-watcher event to the ThreadPolice of one bake.
        /// </summary>
        private class Instance_KeyIntercepted_Class
        {
            private ThreadPolice continueRequest;
            public Instance_KeyIntercepted_Class()
            {
            }
            public ThreadPolice ContinueRequest
            {
                get
                {
                    return this.continueRequest;
                }
                set
                {
                    this.continueRequest = value;
                }
            }
            /// <summary>
            /// The first ESC press clears AllowContinue so the running bake can stop; a later press
            /// only gives feedback.
            /// </summary>
            public void Instance_KeyIntercepted(CancelKeyWatcher.CancelKeyEventArgs e)
            {
                // First press: ask the running job to stop and return. A second press, with the
                // request already made, calls the watcher's Feedback.Beep.
                if (this.ContinueRequest.AllowContinue)
                {
                    this.ContinueRequest.AllowContinue = false;
                    WbPrompt.Comment(new string[]
                    {
                    "Operation was cancelled, please wait..."
                    });
                    return;
                }
                CancelKeyWatcher.Feedback.Beep();
                WbPrompt.Comment(new string[]
                {
                "This cancellation is already in progress, it should not take too long..."
                });
            }
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Weaverbird;
using Weaverbird.CommonSupport;
using GH_IO.Serialization;

namespace WeaverbirdBeakCommon
{
    /// <summary>
    /// Defines a base class for used by any component performing 
    /// subd-related operations.
    /// </summary>
    public abstract class ISubDBaseComponent : AWbComponent
    {
        #region iVars

        /// <summary>Refers to the way the dynamicpreviewmethod is functionning</summary>
        private DynamicPreviewMethods dynamicPreviewMode;

        #endregion

        #region Abstracts

        /// <summary>
        /// When true, a third input for naked edge treatment is registered and its value reaches
        /// ExecuteOp; when false, SafeSolveInstance passes value 1 instead.
        /// </summary>
        protected abstract bool AreNakedEdgesTransformable { get; }

        /// <summary>
        /// Runs once per input item with the level already checked and possibly lowered; the
        /// returned sequence becomes that item's output.
        /// </summary>
        protected abstract System.Collections.IEnumerable ExecuteOp(
            Grasshopper.Kernel.IGH_DataAccess DA,
            Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> m, int l, 
            Weaverbird.ENakedEdge smooth);

        #endregion

        #region Constructors

        /// <summary>
        /// Calls back the standard component ctor
        /// </summary>
        public ISubDBaseComponent(string sName, string sAbbreviation, string sDescription) 
            : this(sName, sAbbreviation, sDescription, "SubD")
        { }
        /// <summary>
        /// Calls back the standard component ctor
        /// </summary>
        public ISubDBaseComponent(string sName, string sAbbreviation, string sDescription, string sSubCategory)
            : base(sName, sAbbreviation, sDescription, sSubCategory)
        { }
        #endregion

        #region Properties

        /// <summary>
        /// Returns true if a subclass proposes a dynamic preview for its widget
        /// </summary>
        public virtual bool IsEnhancedByDynamicPreview 
        {
            // Subclasses returning false get no "Dynamic preview..." menu entry, never store the
            // setting, and are never lowered or blocked above level 3.
            get { return true; }
        }

        /// <summary>
        /// Used as the dialog caption prefix, so it shows the concrete subclass name.
        /// </summary>
        public string MadeUpClassName { get { return this.GetType().Name; } }

        /// <summary>
        /// Additional resctrain for component display and input management
        /// </summary>
        public virtual bool ShowLevelField 
        {
            // When false, no Level input is registered, the level stays at 1, and the naked edge
            // input moves to index 1.
            get { return true; }
        }
        #endregion 

        #region Implementation of AWbComponent
        /// <summary>
        /// Completes the normal contextual menu with calculation level additional
        /// restrain
        /// </summary>
        /// <param name="iMenu">The toolstrip menu for additional bootins</param>
        /// <returns></returns>
        public override bool AppendMenuItems(ToolStripDropDown iMenu)
        {
            bool result = base.AppendMenuItems(iMenu);
            // gère le calcul en fontion du niveau et de la 
            if(IsEnhancedByDynamicPreview == true)
            {
                ToolStripItem out1;
                out1 = new ToolStripMenuItem(
                    "Dynamic preview...", null, SelectCalculationLevelRestrain);
                // Inserts at position 2, or at the end when the menu has fewer than two items, so
                // Insert never gets an index past the count.
                iMenu.Items.Insert(Math.Min(iMenu.Items.Count, 2), out1);
            }
            return result;
        }
        /// <summary>
        /// Reading methods
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override bool Read(GH_IReader reader)
        {
            // Must match the condition in Write, or the key is read from files that never stored
            // it; a missing key falls back to 0, which is Unset.
            if(IsEnhancedByDynamicPreview == true)
            {
                dynamicPreviewMode = (DynamicPreviewMethods)reader.GetInt32(
                    "DynamicPreview", 0);
            }
            // The dynamic preview setting is read before the base state, and the first input's
            // access is set again afterwards.
            bool result = base.Read(reader);
            AWbComponent.TrySetInputAccess(base.Params, 0);
            return result;
        }
        /// <summary>
        /// Catalyst that shows the calculation level selector
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SelectCalculationLevelRestrain(object sender, EventArgs e)
        {
            // on choisit la combinaison  de boutons
            MessageBoxDefaultButton buttonInitialized;
            // The default button marks the current choice: No for ContinueAnyways, Cancel for
            // BlockAndCancel, Yes for LowerDown and Unset.
            if(this.dynamicPreviewMode == DynamicPreviewMethods.ContinueAnyways)
            {
                buttonInitialized = MessageBoxDefaultButton.Button2;
            }
            else if (this.dynamicPreviewMode == DynamicPreviewMethods.BlockAndCancel)
            {
                buttonInitialized = MessageBoxDefaultButton.Button3;
            }
            else
            {
                buttonInitialized = MessageBoxDefaultButton.Button1;
            }
            // Closing the dialog without a choice returns Cancel, which selects BlockAndCancel.
            System.Windows.Forms.DialogResult dialogResult = MessageBox.Show(
                "The level for the subdivision component might compute a too " + 
                "dense mesh for a quick preview." + 
                "\nShould it be automatically lowered to a more" + 
                " suiting level?\n\n" +
                "\t[Yes - recommanded" +
                (this.dynamicPreviewMode == DynamicPreviewMethods.LowerDown ? 
                " - current" : "") + 
                "]. The level is lowered automatically." + 
                "\n\t[No" + (this.dynamicPreviewMode == 
                DynamicPreviewMethods.ContinueAnyways ? " - current" : "")+ "] might " +
                "slow down the preview on your system.\n\t[Cancel" + 
                (this.dynamicPreviewMode == DynamicPreviewMethods.BlockAndCancel ? 
                " - current" : "") + "] always stops any excessive request.\n", 
                this.MadeUpClassName + " Dynamic Preview",
                MessageBoxButtons.YesNoCancel, 
                MessageBoxIcon.Question,  buttonInitialized);
            // prend la décision de l'utilisateur
            if (dialogResult == DialogResult.Yes)
            {
                dynamicPreviewMode = DynamicPreviewMethods.LowerDown;
            }
            else if (dialogResult == DialogResult.No)
            {
                dynamicPreviewMode = DynamicPreviewMethods.ContinueAnyways;
            }
            else
            {
                dynamicPreviewMode = DynamicPreviewMethods.BlockAndCancel;
            }
            // A boolean sender of false changes the setting without recomputing; any other sender,
            // including a menu item, expires the solution.
            if(sender is bool == false || (bool)sender == true)
                base.ExpireSolution(true);
        }
        public override bool Write(GH_IWriter writer)
        {
            // Stored as an int, so the order of DynamicPreviewMethods values must not change or
            // saved files read back a different mode.
            if (IsEnhancedByDynamicPreview == true)
            {
                // sauve les particularités
                writer.SetInt32("DynamicPreview", 0, (int)this.dynamicPreviewMode);
            }
            bool result = base.Write(writer);
            return result;
        }
        protected override void RegisterInputParams(
            GH_Component.GH_InputParamManager pManager)
        {
            // Index 0 is always the geometry list; the Level and naked edge inputs follow at
            // indices 1 and 2.
            pManager.Register_GeometryParam("Mesh/Curves", "M", 
                "The open or closed mesh, or closed curves list, to subdivide", 
                GH_ParamAccess.list);
            pManager.get_Param(0).Optional = false;
            // ajoute le niveau si nécessaire
            if(ShowLevelField == true)
            {
                pManager.Register_IntegerParam("Level", "L",
                    "The number of subdividing iterations for each face", 1);
                pManager.get_Param(1).Optional = true;
            }
            if(AreNakedEdgesTransformable == true)
            {
                // ajoute la gestion des naked edges
                EnumIntegerParam<ENakedEdge> goo = new EnumIntegerParam<ENakedEdge>(ENakedEdge.Smooth,
                    "Smooth Naked Edges", "S",
                    "Defines how to treat the naked edges");
                pManager.RegisterParam(goo);
                // The param sits at index 2 after a Level input; with ShowLevelField false it
                // sits at index 1.
                pManager.get_Param(ShowLevelField ? 2 : 1).Optional = true;

            }
        }
        protected override sealed void RegisterOutputParams(
            GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_GeometryParam("Output Mesh/Curves", "O", 
                "The mesh after the subdividing process");
        }
        /// <summary>
        /// Solves the instance in a safe way
        /// </summary>
        /// <param name="DA">Active data access object</param>
        protected override sealed void SafeSolveInstance(IGH_DataAccess DA)
        {
            System.Collections.Generic.List<object> list =
                new System.Collections.Generic.List<object>();
            // Missing geometry stops the solve silently, with no output and no message.
            if(!DA.GetDataList(0, list))
                return;
            // that is the way to track for the level input, if exists
            int level = 1;
            // Only read when the field exists; otherwise the level stays at 1.
            if (this.ShowLevelField && !DA.GetData(1, ref level))
                return;
            int naked = 0; // pas un smoothing par défaut
            if(this.AreNakedEdgesTransformable == true)
            {
                // The naked edge input is at 2 when a Level input precedes it, otherwise at 1.
                if (!DA.GetData(this.ShowLevelField ? 2 : 1, ref naked))
                    return;
            }
            else
            {
                // Components without the naked edge input always receive ENakedEdge value 1.
                naked = 1; // fermé par défaut
            }
            // gère le mode dynamic preview si c'est un composant contrôlé par cette manière de procéder
            if (level == 0)
            {
                // bypasse le composant, pour des raisons évidentes d'efficience
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark,
                    "Subdivision level is 0, which returns the original mesh");
                // on continue ainsi les calculs
            }
            else if(level < 0)
            {   // ne gère pas les niveaus valeurs négatives
                // Input 1 is the Level input, so this relies on ShowLevelField being true, which
                // is the only way a negative level can arrive.
                base.Params.Input[1].AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                        "Subdivision level cannot be less than 0."
                    );
                return;
            }
            else if (this.IsEnhancedByDynamicPreview == true && level > 3)
            {  
                // Unset behaves like LowerDown, so a component never configured lowers its level
                // by default.
                if(this.dynamicPreviewMode == DynamicPreviewMethods.LowerDown || 
                        this.dynamicPreviewMode == DynamicPreviewMethods.Unset)
                {
                    // Currently always 2, so for example level 5 becomes 2 with a remark.
                    int suggestLevel = MenuSuggestedSubdivisionLevel(list);
                    // indbit peu lisible, mais oh well!
                    if(suggestLevel < level)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, 
                                "Subdivision level was lowered to " + suggestLevel +
                                " from " + level +
                                ". See \"Dynamic preview...\" to change this"
                            );
                        level = suggestLevel;
                    }
                }
                else if (this.dynamicPreviewMode == DynamicPreviewMethods.ContinueAnyways)
                {
                    // on informe l'utilisateur que le résultat sera vraissemblablement
                    // trop dense, mais déterminé
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark,
                            "Subdivision level might be too high. Consider changing" + 
                            " \"Dynamic preview...\" settings"
                        );
                }
                else if (this.dynamicPreviewMode == DynamicPreviewMethods.BlockAndCancel)
                {
                    // Nothing is output; the solve stops here for every level above 3.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, 
                            "Subdivision was cancelled. See \"Dynamic preview...\"" + 
                            " if this happened by mistake"
                        );
                    return;
                }
            }
            // prépare une fonction spécifique selon le composant actuel
            Func<Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint>, 
                System.Collections.IEnumerable> func =
                (w) => { return this.ExecuteOp(DA, w, level, (ENakedEdge)naked); };
            // essaie de commencer, mais capture tout ce qui est non attendu pour
            // l'affichage d'un message d'erreur uniquement
            try
            {
                // The lambda holds DA, level and naked, so every item in the list gets the same
                // settings.
                AWbComponent.SetOutputsPerItem(DA, list, AWbComponent.OutputIndex, this, func);
            }
            catch (Exception ex)
            {
                // Any failure in any item becomes one error message; earlier items may already
                // have been output.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.Format(
                    "{0}: {1}", ex.GetType().Name, ex.Message));
            }
        }
        #endregion
        #region windows and functions (public and private)
        #region enums
        /// <summary>
        /// Defines the way the component will react to high density meshes in preview
        /// </summary>
        internal enum DynamicPreviewMethods
        {
            /// <summary>Unset</summary>
            Unset,
            /// <summary>Block computation and cancel</summary>
            BlockAndCancel,
            /// <summary>Continue computation, might take heavy computing ressources</summary>
            ContinueAnyways,
            /// <summary>Lowers the values of level to a handleable count</summary>
            LowerDown
        }
        #endregion
        /// <summary>
        /// Ignores the input and always returns 2, whatever the geometry or its density.
        /// </summary>
        private int MenuSuggestedSubdivisionLevel(System.Collections.IList ilist)
        {
            return 2;
        }
        #endregion
    }
}

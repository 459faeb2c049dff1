/*
 * Builds a Grasshopper integer parameter whose named values, default and help text come from an
 * enum type T and its WbHelpAttribute entries. The static constructor checks T once and caches the
 * attribute pairs. Each instance then registers the visible values as named integers and appends a
 * generated value list to its description. Reading a document first tries the normal integer
 * format and falls back to an older boolean-based layout. Several context-menu overrides are
 * empty, so those menu items are not added.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Weaverbird;
using Weaverbird.CommonSupport;
using Weaverbird.Experience;

internal class EnumIntegerParam<T> : Param_Integer where T: struct
{
    /// <summary>
    /// Creates an enum param for Grasshopper.
    /// </summary> 
    [SuppressMessage("Microsoft.Maintainability", "CA1503:AvoidExcessiveComplexity", Justification = "We're calling multiple participating methods, so method complexity is moderate.")]
    public EnumIntegerParam(T defaultValue, string name, string nickName, string description)
    {
        m_humanTypeName = StringCaseExtensions.SplitCamelCase(s_genericSystemType.Name);
        // The value is boxed and unboxed to int, which works only for enums whose underlying type
        // is int; others throw InvalidCastException.
        SetPersistentData(new GH_Integer((int)(object)defaultValue));
        Name = name;
        NickName = nickName;
        // The description is fixed here because the Description setter discards assignments; the
        // appended block lists every visible value.
        m_description = description + MakeHelpFix();

        // Only values whose attribute has Show set become named values, labelled by NewTitle or
        // else the raw enum member name.
        for (int i = 0; i < s_keyValuePairs.Length; i++)
        {
            if (s_keyValuePairs[i].Value.Show)
                this.RegisterNamedValue(s_keyValuePairs[i].Value.NewTitle ?? Enum.GetName(s_genericSystemType, s_keyValuePairs[i].Key),
                    (int)(object)s_keyValuePairs[i].Key);
        }
    }

    /// <summary>
    /// Static fields are per closed generic type, so each enum T gets its own cached type and
    /// attribute pairs.
    /// </summary>
    private static Type s_genericSystemType;
    private static KeyValuePair<T, WbHelpAttribute>[] s_keyValuePairs;

    /// <summary>
    /// Runs once per T before first use; for a non-enum T the failure surfaces as
    /// TypeInitializationException from any use of this generic type.
    /// </summary>
    static EnumIntegerParam()
    {
        s_genericSystemType = typeof(T);
        if (!s_genericSystemType.IsEnum)
            throw new ArgumentException("T in EnumParam must be an enumeration");
        s_keyValuePairs = WbHelpAttribute.HelpValues<T>();
    }

    /// <summary>
    /// Gets the localized description of this component.
    /// </summary>
    public override string Description
    {
        get { return m_description; }
        set { }
    }

    public override string TypeName
    {
        get { return StringCaseExtensions.SplitCamelCase(s_genericSystemType.Name, true, false, false) + "Enum"; }
    }

    private string m_description;
    private string m_humanTypeName;

    /// <summary>
    /// Falls back to the legacy reader only when the base reader throws; if that also throws,
    /// reading reports false instead of propagating.
    /// </summary>
    public override bool Read(GH_IReader reader)
    {
        try
        {
            return base.Read(reader);
        }
        catch
        {
            try
            {
                ReadLegacyDocumentDataVersion(reader);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Gets the custom Help Source of this goo instance in simple HTML format.
    /// </summary>
    protected override string HtmlHelp_Source()
    {
        // Any exception while building the page returns the base help text instead.
        try
        {
            var text = new HtmlWriter("Help file for " + Name, null, HtmlCss.Standard, null);
            text.AddOpenTag("body");
            text.AddOpenTag("h2");
            text.AddImageTag(Icon_24x24, GetType().Name, 24, 24);
            text.AddLine(StringCaseExtensions.SplitCamelCase(s_genericSystemType.Name, true));
            text.CloseLastTag();
            text.AddClosedTag("div", "class=\"small\"", "Based on GH_Integer, integer values will work normally");
            text.AddLine().AddClosedTag("hr").AddLine();
            text.AddClosedTag("div", "class=\"medium\"", HtmlWriter.ParseTextIntoHtml(Description));
            text.AddLine().AddClosedTag("hr").AddLine();
            text.AddOpenTag("div", "class=\"mPale\"", text.Generator + " help file.");
            text.AddClosedTag("a", "title=\"Mail the developer for support about this command. Please send the data provided if it might help solving the problem reported.\" "
                + "href=\"mailto:support@plugin-help.example?subject=" + NickName + " command help&amp;" +
                   "body=This is a list of program versions. No other data is collected. " +
                   "Wb " + RhinoEnvironment.WeaverbirdVersion.ToString(3) +
                   ", gh " + RhinoEnvironment.GrasshopperVersion +
                   ", rh " + RhinoEnvironment.RhinoVersion +
                   ", .net " + RhinoEnvironment.DotNetVersion +
                   ", os " + RhinoEnvironment.OperatingSystemName + ".\"", "contact").AddLine();
            text.AddClosedTag("a", "title=\"Visit the webpage of this command for additional updated information, or reading and leaving comments.\" "
                + "href=\"http://www.plugin-help.example/weaverbird/\" target=\"_blank\"", "website");
            text.CloseLastTag();

            return text.ToString();
        }
        catch
        {
            return base.HtmlHelp_Source();
        }
    }

    /// <summary>
    /// Used to prevent customizing mutliple-valued goo.
    /// </summary> 
    protected override void Menu_AppendManageCollection(ToolStripDropDown iMenu)
    {
    }

    /// <summary>
    /// Used to prevent customizing mutliple-valued goo.
    /// </summary> 
    protected override void Menu_AppendPromptMore(ToolStripDropDown iMenu)
    {
    }

    /// <summary>
    /// Used to prevent customizing mutliple-valued goo.
    /// </summary> 
    protected override ToolStripMenuItem Menu_CustomMultiValueItem()
    {
        return null;
    }

    /// <summary>
    /// Used to prevent customizing mutliple-valued goo.
    /// </summary> 
    protected override void Menu_AppendPromptOne(ToolStripDropDown menu)
    {
    }

    /// <summary>
    /// Looks up a public AddNamedValue(string, int) on Param_Integer by reflection; if it is absent
    /// or the call throws, the value is silently not registered.
    /// </summary>
    public void RegisterNamedValue(string name, int value)
    {
        try
        {
            MethodInfo mi = typeof(Param_Integer).GetMethod("AddNamedValue", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, new Type[] { typeof(string), typeof(int) }, null);
            if (mi != null) mi.Invoke(this as Param_Integer, new object[] { name, value });
        }
        catch { }
    }

    /// <summary>
    /// Used to prevent the local extraction of data associated to this parameter.
    /// </summary> 
    protected override void Menu_AppendExtractParameter(ToolStripDropDown menu)
    {
    }

    /// <summary>
    /// Shows only the first item of the first branch, or an empty string when that branch is empty,
    /// so multi-item data reads as its first value.
    /// </summary>
    protected override string VolatileDataDescription()
    {
        if (VolatileDataCount == 0) return "(Null)";
        var branch = (VolatileData.PathCount > 0) ? VolatileData.get_Branch(0) : new System.Collections.ArrayList();
        object x = (branch.Count > 0) ? branch[0] : ""; string item = x.ToString();
        return item.ToString();
    }

    /// <summary>
    /// Two leading line breaks separate the value list from the caller-supplied description.
    /// </summary>
    private string MakeHelpFix()
    {
        var helpDescription = new StringBuilder()
            .AppendLine()
            .AppendLine();
        MakeHelpFix(helpDescription);
        return helpDescription.ToString();
    }

    /// <summary>
    /// Writes one line per visible value as number, title and optional description; e.g. value 2
    /// titled Loop with description Smooth gives "2: Loop. Smooth.". The break is added by array
    /// position, so hidden values still leave empty lines.
    /// </summary>
    private static void MakeHelpFix(StringBuilder stringBuilder)
    {
        for (int i = 0; i < s_keyValuePairs.Length; i++)
        {
            if (i != 0) stringBuilder.AppendLine();
            if (s_keyValuePairs[i].Value.Show)
            {
                string title = s_keyValuePairs[i].Value.NewTitle;
                // Unlike the named-value labels, the fallback title here splits the camel-case
                // member name into words.
                if (string.IsNullOrEmpty(title)) title = StringCaseExtensions.SplitCamelCase(Enum.GetName(s_genericSystemType, s_keyValuePairs[i].Key));
                stringBuilder.AppendFormat("{0}: {1}.{2}", ((int)(object)s_keyValuePairs[i].Key).ToString(), title,
                    string.IsNullOrEmpty(s_keyValuePairs[i].Value.Description) ? string.Empty : " " + s_keyValuePairs[i].Value.Description + ".");
            }
        }
    }

    /// <summary>
    /// Replaces persistent data with integers read from an older layout that stored booleans; true
    /// becomes 1 and false 0.
    /// </summary>
    private void ReadLegacyDocumentDataVersion(GH_IReader reader)
    {
        PersistentData.Clear();

        int num = -1;
        // If PersistentCount is absent, num stays -1 and nothing is read, leaving the data empty.
        reader.TryGetInt32("PersistentCount", ref num);
        for (int i = 0; i < num; i++)
        {
            // A missing or unreadable Data chunk is reported on the reader and skipped, so the
            // result holds fewer entries than the count.
            GH_IReader reader2 = reader.FindChunk("Data", i);
            if (reader2 == null)
            {
                reader.AddMessage("Missing persistent data entry.", GH_Message_Type.error);
            }
            else
            {
                GH_Boolean obj = new GH_Boolean(true);

                if (obj.Read(reader2))
                {
                    PersistentData.Append(
                        new GH_Integer(obj.Value ? 1 : 0));
                }
                else
                {
                    reader.AddMessage("Persistent data deserialization failed.", GH_Message_Type.error);
                }
            }
        }
    }
}

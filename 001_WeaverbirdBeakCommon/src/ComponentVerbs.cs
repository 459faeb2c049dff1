/// <summary>
/// Holds six fixed verb strings shared as constants, from Create and Extract to SubD and Select.
/// </summary>
internal static class ComponentVerbs
{
internal const string CreateVerb = "Create";
internal const string ExtractVerb = "Extract";
internal const string TransformVerb = "Transform";
internal const string DefineVerb = "Define";
internal const string SubDVerb = "SubD";
internal const string SelectVerb = "Select";
}

using System.Text;

/// <summary>
/// String extensions
/// </summary>
internal static class StringCaseExtensions
{
#region
/// <summary>
/// Converts a PascalCase string into a human-readable string
/// </summary>
/// <param name="str">string to convert</param>
internal static string SplitCamelCase(this string str)
{
return str.SplitCamelCase(false);
}
internal static string SplitCamelCase(this string str, bool capitalizeLetters)
{
return SplitCamelCase(str, capitalizeLetters, false, true);
}
/// <summary>
/// Null or empty input is returned unchanged. A leading run of two capitals drops its first
/// letter, the prefix of the enum type names, so "ENakedEdge" becomes "naked Edge" with spaces.
/// </summary>
internal static string SplitCamelCase(this string str, bool capitalizeLetters, bool lowerCaseAllButFirst, bool separateWithSpaces)
{
if (string.IsNullOrEmpty(str)) return str;
var sb = new StringBuilder();
int start = 0;
if (str.Length > 1 && char.IsUpper(str, 0) && char.IsUpper(str, 1)) start = 1; // skiping fist capitulums
for (int i = start; i < str.Length; i++) {var c = str[i];
if (char.IsUpper(c)) {
// The first handled capital gets no separator; every later capital starts a new word.
if (i != start) // finding capitalu letters
{
if (separateWithSpaces) sb.Append(' ');
if (lowerCaseAllButFirst) sb.Append(char.ToLower(c));
else sb.Append(c);
} else {
// With capitalizeLetters false, a lone leading capital is lowered, so "MeshEdge" becomes "mesh
// Edge".
if (capitalizeLetters) sb.Append(char.ToUpper(c));
else sb.Append(char.ToLower(c));
}
} else {
sb.Append(c);
}
}
return sb.ToString();
}
#endregion
}

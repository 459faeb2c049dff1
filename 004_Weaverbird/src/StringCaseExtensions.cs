/*
 * Turns CamelCase identifiers into spaced text. A space goes before each later capital letter,
 * capitalizeFirst sets the case of a leading capital, and lowerFollowing lowers the later
 * capitals. Null or empty input comes back unchanged.
 */
using System;
using System.Windows.Forms;

internal static class StringCaseExtensions
{
	internal static string ToSpacedCase(this string text, bool capitalizeFirst)
	{
		return StringCaseExtensions.ToSpacedCaseWithOptions(text, capitalizeFirst, false, true);
	}

	internal static string ToSpacedCaseWithOptions(this string text, bool capitalizeFirst, bool lowerFollowing, bool insertSpaces)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		int start = 0;
		// With two leading capitals the first one is dropped: "IWesh" becomes "Wesh", while
		// "FaceCount" becomes "Face Count".
		if (text.Length > 1 && char.IsUpper(text, 0) && char.IsUpper(text, 1))
		{
			start = 1;
		}
		for (int i = start; i < text.Length; i++)
		{
			char c = text[i];
			if (char.IsUpper(c))
			{
				if (i != start)
				{
					if (insertSpaces)
					{
						stringBuilder.Append(' ');
					}
					if (lowerFollowing)
					{
						stringBuilder.Append(char.ToLower(c));
					}
					else
					{
						stringBuilder.Append(c);
					}
				}
				else if (capitalizeFirst)
				{
					stringBuilder.Append(char.ToUpper(c));
				}
				else
				{
					stringBuilder.Append(char.ToLower(c));
				}
			}
			else
			{
				stringBuilder.Append(c);
			}
		}
		return stringBuilder.ToString();
	}
}

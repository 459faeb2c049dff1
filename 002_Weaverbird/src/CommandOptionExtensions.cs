/*
 * Adds a named command option to an MRhinoGet; a null getter throws, and a null name becomes
 * empty.
 */
using System;
using RMA.Rhino;

internal static class CommandOptionExtensions
{
    public static int AddCommandOption(this MRhinoGet g, string name)
    {
        if (g == null)
            throw new ArgumentNullException("g");

        var option = new MRhinoCommandOptionName(name ?? string.Empty);
        return g.AddCommandOption(option);
    }
}

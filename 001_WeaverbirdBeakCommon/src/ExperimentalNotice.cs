/*
 * Holds one text suffix, starting with a space, that marks a component as experimental.
 */
using Grasshopper.Kernel;using System;using System.Drawing;using System.Text;

internal static class ExperimentalNotice
{
public const string ExperimentalSuffix = " (This component is experimental and allows to try in advance future functionality)";
}

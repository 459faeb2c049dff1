/*
 * Answers whether the Turtle and TurtleGh assemblies are loaded, caching each answer until an
 * assembly whose full name starts with Turtle is loaded, which clears both caches so the next
 * query scans again.
 */
using System;
using System.Reflection;

internal class TurtleAvailability
{
    /// <summary>
    /// Null means not yet checked; true or false is the cached scan result.
    /// </summary>
    private static bool? s_turtlePresent;
    private static bool? s_turtleGhPresent;

    static TurtleAvailability()
    {
        // Subscribed when the class is first used; assemblies loaded earlier are still found by
        // the scan. Exceptions in the handler are swallowed.
        AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(
            (s, eventArguments) =>
            {
                try
                {
                    if (eventArguments == null) return;
                    if (eventArguments.LoadedAssembly == null) return;
                    if (string.IsNullOrEmpty(eventArguments.LoadedAssembly.FullName)) return;
                    if (!eventArguments.LoadedAssembly.FullName.StartsWith(
                        "Turtle")) return;
                    s_turtlePresent = s_turtleGhPresent = null;
                }
                catch { }
            });
    }

    public static bool IsTurtleLoaded
    {
        get
        {
            if (!s_turtlePresent.HasValue)
                s_turtlePresent = IsAssemblyLoaded("Turtle");
            return s_turtlePresent.Value;
        }
    }
    public static bool IsTurtleGhLoaded
    {
        get
        {
            if (!s_turtleGhPresent.HasValue)
                s_turtleGhPresent = IsAssemblyLoaded("TurtleGh");
            return s_turtleGhPresent.Value;
        }
    }
    public static bool IsAssemblyLoaded(string name)
    {
        Assembly _; return TryFindAssembly(name, out _);
    }
    public static bool TryFindAssembly(string name, out Assembly assembly)
    {
        foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
        {
            // Compares the simple assembly name exactly, so TurtleGh does not satisfy a query for
            // Turtle.
            if (a != null && a.GetName() != null && a.GetName().Name == name)
            {
                assembly = a;
                return true;
            }
        }
        assembly = null;
        return false;
    }
}

/*
 * Turns script values into read-only Weaverbird meshes: Grasshopper goo is unwrapped first, Rhino
 * meshes go through Support.Wrap, and Turtle meshes get a TurtleWeshAdapter built by reflection
 * for their concrete type; anything else yields null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Turtle;
using Weaverbird;
using Weaverbird.CommonSupport;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.TurtleSupport;

/// <summary>
/// Provides duck types for other packed geometry providers.
/// </summary>
internal class WeshWrapper
{
    /// <summary>
    /// Filled lazily, one constructor per concrete Turtle mesh type, so reflection runs once per
    /// type.
    /// </summary>
    private static Dictionary<Type, ConstructorInfo> s_turtleDucks = new Dictionary<Type, ConstructorInfo>();

    internal static IReadOnlyWesh<Wb3fPoint> WrapAsWesh(object scriptVariableContainer)
    {
        if (scriptVariableContainer is Grasshopper.Kernel.Types.IGH_Goo)
            scriptVariableContainer = ((Grasshopper.Kernel.Types.IGH_Goo)scriptVariableContainer).ScriptVariable();

        if (scriptVariableContainer is Rhino.Geometry.Mesh)
            return Support.Wrap((Rhino.Geometry.Mesh)scriptVariableContainer);

        return TryExtractWeshDuckTyping(scriptVariableContainer);
    }

    private static IReadOnlyWesh<Wb3fPoint> TryExtractWeshDuckTyping(object scriptVariableContainer)
    {
        if (scriptVariableContainer is ITurtleMesh)
        {
            Type valueType = scriptVariableContainer.GetType();
            if (!s_turtleDucks.ContainsKey(valueType))
            {
                // Closing the generic adapter over the runtime type lets it take that exact type
                // as its constructor argument.
                Type genericWrapperType = typeof(TurtleWeshAdapter<>);
                Type[] valueTypes = new Type[] { valueType };
                Type wrapperType = genericWrapperType.MakeGenericType(valueTypes);
                s_turtleDucks.Add(valueType, wrapperType.GetConstructor(valueTypes));
            }

            return (IReadOnlyWesh<Wb3fPoint>)s_turtleDucks[valueType].Invoke(new object[] { scriptVariableContainer });
        }

        return null;
    }

    /// <summary>
    /// True only when the Turtle assembly is loaded and w is a TurtleWeshAdapter of some type; null
    /// gives false.
    /// </summary>
    internal static bool IsReadableWesh(IReadOnlyWesh<Wb3fPoint> w)
    {
        return TurtleAvailability.IsTurtleLoaded && IsTurtleWesh(w);
    }

    private static bool IsTurtleWesh(IReadOnlyWesh<Wb3fPoint> w)
    {
        if (w == null) return false;
        Type t = w.GetType();
        return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(TurtleWeshAdapter<>);
    }
}

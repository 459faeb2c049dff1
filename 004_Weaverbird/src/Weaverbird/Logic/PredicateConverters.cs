/*
 * Adapts a Func or a Predicate delegate into an InclusionPredicate whose IsIn returns what that
 * delegate returns for the tested item.
 */
using System;

namespace Weaverbird.Logic
{
    /// <summary>
    /// Wraps delegates as inclusion predicates, for the implicit conversions of InclusionPredicate.
    /// </summary>
    internal static class PredicateConverters
    {
        public static InclusionPredicate<T> FromFunc<T>(Func<T, bool> find)
        {
            return new DelegatePredicate<T>(find);
        }

        public static InclusionPredicate<T> FromPredicate<T>(Predicate<T> predicate)
        {
            // A Predicate is wrapped in a Func that calls it, so both converters share one
            // predicate class.
            return new DelegatePredicate<T>(new Func<T, bool>(predicate));
        }

        private sealed class DelegatePredicate<T> : InclusionPredicate<T>
        {
            private readonly Func<T, bool> isIn;

            public DelegatePredicate(Func<T, bool> isIn)
            {
                this.isIn = isIn;
            }

            public override bool IsIn(T x)
            {
                return isIn(x);
            }
        }
    }
}

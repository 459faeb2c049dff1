/*
 * Orders Wb3fPoint values: a factory picks one of three comparers that sort by X, then Y, then Z,
 * based on how often coordinates are expected to repeat, and a separate comparer orders points by
 * their coordinate sum. For non-NaN coordinates the three XYZ variants give the same order and
 * differ only in whether they test for inequality or equality first.
 */
using System.Collections.Generic;

namespace Weaverbird.Geometry.IPoints {
    internal abstract class Wb3fComparer : IComparer<Wb3fPoint> {
        public abstract int Compare(Wb3fPoint p0, Wb3fPoint p1);

        public static Wb3fComparer New() {
            // Uses FewEqual, which returns the shared instance rather than a new object.
            return New(Distribution.FewEqual);
        }

        public static Wb3fComparer New( Distribution distribution) {
            switch (distribution) {
                case Distribution.SomeEqual:
                    return new Wb3fComparerXYZ_SomeEqual();

                case Distribution.MostEqual:
                    return new Wb3fComparerXYZ_MostEqual();
            }

            // FewEqual, Exact and any other value all reach this line, so Exact gets the FewEqual
            // comparer.
            return Wb3fComparerXYZ_FewEqual.Instance;
        }

        public enum Distribution : byte {
            FewEqual = 1,
            SomeEqual = 2,
            MostEqual = 4,
            Exact = 8,
        }
    }

    internal sealed class Wb3fComparerRadial : IComparer<Wb3fPoint> {
        public int Compare(Wb3fPoint p0, Wb3fPoint p1) {
            // Equal sums compare as 0, so distinct points can tie: (1,2,3) and (3,2,1) both sum to
            // 6.
            double a = p0.X + p0.Y + p0.Z;
            double b = p1.X + p1.Y + p1.Z;

            if (a < b)
                return -1;

            if (a > b)
                return 1;

            return 0;
        }
    }

    internal sealed class Wb3fComparerXYZ_FewEqual : Wb3fComparer {
        public static readonly Wb3fComparerXYZ_FewEqual Instance = new Wb3fComparerXYZ_FewEqual();

        public override int Compare(Wb3fPoint p0, Wb3fPoint p1) {
            if (p0.X < p1.X) return -1;
            if (p0.X > p1.X) return 1;
            if (p0.Y < p1.Y) return -1;
            if (p0.Y > p1.Y) return 1;
            if (p0.Z < p1.Z) return -1;
            if (p0.Z > p1.Z) return 1;
            return 0;
        }
    }

    internal sealed class Wb3fComparerXYZ_MostEqual : Wb3fComparer {

        public override int Compare(Wb3fPoint p0, Wb3fPoint p1) {
            // Equality is tested first, so when coordinates usually match, most comparisons end
            // after these checks.
            if (p0.X == p1.X) {
                if (p0.Y == p1.Y) {
                    if (p0.Z == p1.Z)
                        return 0;

                    return p0.Z < p1.Z ? -1 : 1;
                }

                return p0.Y < p1.Y ? -1 : 1;
            }

            return p0.X < p1.X ? -1 : 1;
        }
    }

    internal sealed class Wb3fComparerXYZ_SomeEqual : Wb3fComparer {
        public override int Compare(Wb3fPoint p0, Wb3fPoint p1) {
            if (p0.X < p1.X) return -1;
            if (p0.X > p1.X) return 1;
            // X is settled by strict tests, while Y and Z take the equality-first path.
            if (p0.Y == p1.Y) {
                if (p0.Z == p1.Z)
                    return 0;

                return p0.Z < p1.Z ? -1 : 1;
            }

            return p0.Y < p1.Y ? -1 : 1;
        }
    }
}

using System;

namespace Weaverbird.Numbers
{
    /// <summary>
    /// comparator for double and floats
    /// </summary>
    public class Precision : IPrecision
    {
        private double precisionDouble;
        private float precisionFloat;

        public Precision() { }

        public Precision(float floatPrecision, double doublePrecision) {
            // Tolerances are stored as magnitudes, so a negative argument behaves like its
            // positive value.
            FloatPrecision = Math.Abs(floatPrecision);
            DoublePrecision = Math.Abs(doublePrecision); ;
        }

        /// <summary>
        /// compare doubles and floats with precision 0.00002f
        /// </summary>
        static IPrecision absoluteHighPrecisionInstance = new Precision(0.00002f, 0.000000000001);

        /// <summary>
        /// compare doubles and floats with precision 0.01f
        /// </summary>
        static IPrecision absoluteLowPrecisionInstance = new Precision(0.01f, 0.0001);

        /// <summary>
        /// compare doubles and floats with precision 0.0001f
        /// </summary>
        static IPrecision absoluteMediumPrecisionInstance = new Precision(0.0001f, 0.00000001);

        /// <summary>
        /// compare doubles and floats with a relative tolerance of 10% of their average
        /// </summary>
        static IPrecision relative10PercentFromAvarageInstance = new RelativeTolerance(0.1d);

        /// <summary>
        /// compare doubles and floats with a relative tolerance of 20% of their average
        /// </summary>
        static IPrecision relative20PercentFromAvarageInstance = new RelativeTolerance(0.20d);

        /// <summary>
        /// compare doubles and floats with a relative tolerance of 5% of their average
        /// </summary>
        static IPrecision relative5PercentFromAvarageInstance = new RelativeTolerance(0.05d);

        /// <summary>
        /// compare doubles and floats with no precision, the only accepted terms are that
        /// a==b
        /// </summary>
        static IPrecision zeroToleranceInstance = new PrecisionZeroTolerance();


        public static IPrecision AbsoluteHighPrecisionInstance
        {

            get
            {
                return absoluteHighPrecisionInstance;
            }
        }

        public static IPrecision AbsoluteLowPrecisionInstance
        {
            get
            {
                return absoluteLowPrecisionInstance;
            }
        }
        public static IPrecision AbsoluteMediumPrecisionInstance
        {
            get
            {
                return absoluteMediumPrecisionInstance;
            }
        }

        public static IPrecision Relative10PercentFromAvarageInstance
        {
            get
            {
                return relative10PercentFromAvarageInstance;
            }
        }

        public static IPrecision Relative20PercentFromAvarageInstance
        {
            get
            {
                return relative20PercentFromAvarageInstance;
            }
        }
        public static IPrecision Relative5PercentFromAvarageInstance
        {
            get
            {
                return relative5PercentFromAvarageInstance;
            }
        }
        public static IPrecision ZeroToleranceInstance
        {
            get
            {
                return zeroToleranceInstance;
            }
        }
        public double DoublePrecision
        {
            get
            {
                return precisionDouble;
            }
            set
            {
                // Stored as a magnitude; a negative assignment becomes positive, and zero means
                // only strictly smaller differences pass, so nothing passes.
                precisionDouble = Math.Abs(value);
            }

        }
        public float FloatPrecision
        {
            get
            {
                return precisionFloat;
            }
            set
            {
                precisionFloat = Math.Abs(value);
            }
        }

        /// <summary>
        /// return a comparator that will return true if one of both preciions returned true. 
        /// this way you can combine two or more precisions, ie return something is precise
        /// within the absolute or reletive 10% range.
        /// </summary>
        /// <param name="one">The one.</param>
        /// <param name="other">The other.</param>
        /// <returns></returns>
        public static IPrecision AtLeast(IPrecision one, IPrecision other) {
            return new EitherPrecision(one, other);
        }

        /// <summary>
        /// return a comparator that will return true if both preciions returned true. 
        /// this way you can combine two or more precisions, ie return something is precise
        /// within the absolute and reletive 10% range.
        /// </summary>
        /// <param name="one">The one.</param>
        /// <param name="other">The other.</param>
        /// <returns></returns>
        public static IPrecision Union(IPrecision one, IPrecision other) {
            return new UnitedPrecision(one, other);
        }

        /// <summary>
        /// returns true if both a and b are within the tolerance.
        /// 
        /// </summary>
        /// <param name="a">first number</param>
        /// <param name="b">second number</param>
        /// <returns>if (abs(a - b) &lt; <seealso cref="DoublePrecision"/> </returns>
        public bool DoubleCompare(double a, double b) {
            return Math.Abs(a - b) < precisionDouble;
        }

        /// <summary>
        /// returns true if both a and b are within the tolerance,
        /// or are both the same infinity, or are both NaN.
        /// </summary>
        /// <param name="a">first number</param>
        /// <param name="b">second number</param>
        /// <returns>if (abs(a - b) &lt; <seealso cref="FloatPrecision"/> </returns>
        public bool FloatCompare(float a, float b) {

            // Infinity minus the same infinity gives NaN, and NaN fails every comparison, so equal
            // infinities and NaN pairs would be rejected here without the explicit checks below.
            if (!(Math.Abs(a - b) < precisionFloat)) {

                if (!(float.IsPositiveInfinity(a) && float.IsPositiveInfinity(b))) {

                    if (!(float.IsNegativeInfinity(a) && float.IsNegativeInfinity(b))) {

                        // Two NaNs count as equal, unlike the == operator, which is false for NaN
                        // against anything.
                        return float.IsNaN(a) && float.IsNaN(b);
                    }
                }
            }
            // Reached when the difference is under the tolerance or both values are the same
            // infinity.
            return true;
        }

        /// <summary>
        /// returns true if a and b are equal.
        /// 
        /// </summary>
        /// <param name="a">first number</param>
        /// <param name="b">second number</param>
        /// <returns><value>a == b</value></returns>
        public bool IntCompare(int a, int b) {
            return a == b;
        }

        /// <summary>
        /// A comparator that returns true if either of two inner comparators returns true.
        /// </summary>
        class EitherPrecision : IPrecision
        {
            /// <summary>
            /// Order matters only for short-circuiting: "one" always runs first.
            /// </summary>
            IPrecision one, other;
            /// <summary>
            /// Creates a new instance of the <seealso cref="EitherPrecision"/> class.
            /// To invoke it wuth the wanted precisions.
            /// </summary>
            /// <param name="one">any precision</param>
            /// <param name="other">other precision</param>
            public EitherPrecision(IPrecision one , IPrecision other ) {
                this.one = one;
                this.other = other;
            }
            /// <summary>
            /// See as <seealso cref="DoubleCompare" /> <see langword="true"/> if one of the inner comparators compares true
            /// </summary>
            /// <param name="a">first number</param>
            /// <param name="b">second number</param>
            /// <returns></returns>
            public bool DoubleCompare(double a, double b) {
                // Evaluation stops at the first comparator that accepts the pair.
                return one.DoubleCompare(a, b) || other.DoubleCompare(a, b);
            }

            /// <summary>
            /// See as <seealso cref="FloatCompare" /> <see langword="true"/> if one of the inner comparators compares true
            /// </summary>
            /// <param name="a">first number</param>
            /// <param name="b">second number</param>
            /// <returns></returns>
            public bool FloatCompare(float a, float b) {
                return one.FloatCompare(a, b) || other.FloatCompare(a, b);
            }

            /// <summary>
            /// See as <seealso cref="IntCompare" /> <see langword="true"/> if one of the inner comparators compares true
            /// </summary>
            /// <param name="a">first number</param>
            /// <param name="b">second number</param>
            /// <returns></returns>
            public bool IntCompare(int a, int b) {
                return one.IntCompare(a, b) || other.IntCompare(a, b);
            }
        }
        /// <summary>
        /// A comparator that accepts only exactly equal numbers.
        /// </summary>
        class PrecisionZeroTolerance : IPrecision
        {

            /// <summary>
            /// Creates a new instance of the <seealso cref="PrecisionZeroTolerance"/> class.
            /// </summary>
            public PrecisionZeroTolerance() {
            }
            /// <summary>
            /// Returns <see langword="true"/> if a equals b.
            /// </summary>
            /// <param name="a">first number</param>
            /// <param name="b">second number</param>
            /// <returns></returns>
            public bool DoubleCompare(double a, double b) {
                // NaN never equals itself here, so NaN pairs are rejected, unlike the absolute
                // comparator's FloatCompare.
                return a == b;
            }

            /// <summary>
            /// Returns <see langword="true"/> if a equals b.
            /// </summary>
            /// <param name="a">first number</param>
            /// <param name="b">second number</param>
            /// <returns></returns>
            public bool FloatCompare(float a, float b) {
                return a == b;
            }

            /// <summary>
            /// Returns <see langword="true"/> if a equals b.
            /// </summary>
            /// <param name="a">first number</param>
            /// <param name="b">second number</param>
            /// <returns></returns>
            public bool IntCompare(int a, int b) {
                return a == b;
            }
        }


        /// <summary>
        /// A comparator that compares doubles and floats relative to their average.
        /// </summary>
        class RelativeTolerance : IPrecision
        {
            /// <summary>
            /// Always held as a non-negative fraction of the average, for example 0.1 for ten
            /// percent.
            /// </summary>
            double relPrecision;

            /// <summary>
            /// Creates an instance of the <seealso cref="RelativeTolerance"/> class
            /// with the given <seealso cref="relPrecision"/>.
            /// </summary>
            /// <param name="relPrecision">The precision to use in comparisons.</param>
            public RelativeTolerance(double relPrecision) {
                this.relPrecision = Math.Abs(relPrecision);
            }

            /// <summary>
            /// Compares two double values using the precision object and return true or false
            /// depending on the precision comparisons.
            /// </summary>
            /// <param name="a">first number</param>
            /// <param name="b">second number</param>
            /// <returns><value>abs(a - b) &lt;= abs((a + b) / 2) * relPrecision</value></returns>
            public bool DoubleCompare(double a, double b) {
                // Example with 0.1: a = 10, b = 11 gives diff 1 against |10.5| * 0.1 = 1.05, so
                // they compare equal; a = 10, b = 12 gives 2 against 1.1 and does not.
                var diff = Math.Abs(a - b);
                // Two zeros give 0 <= 0 and pass. Values of opposite sign and equal size average
                // to zero, so only exact equality could pass, and 1 and -1 are rejected. A NaN
                // operand always yields false.
                return diff <= Math.Abs((a + b) / 2) * relPrecision;
            }

            /// <summary>
            /// Compares two float values using the precision object and return true or false
            /// depending on the precision comparisons.
            /// </summary>
            /// <param name="a">first number</param>
            /// <param name="b">second number</param>
            /// <returns><value>abs(a - b) &lt;= abs((a + b) / 2) * relPrecision</value></returns>
            public bool FloatCompare(float a, float b) {
                // The float difference is widened to double when compared against the double
                // product below.
                var diff = Math.Abs(a - b);
                return diff <= Math.Abs((a + b) / 2) * relPrecision;
            }

            /// <summary>
            /// Compares two int values and returns true if they are equal.
            /// </summary>
            /// <param name="a">first number</param>
            /// <param name="b">second number</param>
            /// <returns><value>a == b</value></returns>
            public bool IntCompare(int a, int b) {
                return a == b;
            }
        }


        /// <summary>
        /// A comparator that returns true only if both inner comparators return true.
        /// </summary>
        class UnitedPrecision : IPrecision
        {
            /// <summary>
            /// Both comparators are required to accept; "one" runs first and a rejection there
            /// skips "other".
            /// </summary>
            private IPrecision one;
            private IPrecision other;

            /// <summary>
            /// Creates a new instance of the <seealso cref="UnitedPrecision"/> class.
            /// To invoke it wuth the wanted precisions.
            /// </summary>
            /// <param name="one">any precision</param>
            /// <param name="other">other precision</param>
            public UnitedPrecision(IPrecision one , IPrecision other ) {
                this.one = one;
                this.other = other;
            }
            /// <summary>
            /// See as <seealso cref="DoubleCompare" /> <see langword="true"/> if both inner comparators compare true
            /// </summary>
            /// <param name="a">first number</param>
            /// <param name="b">second number</param>
            /// <returns></returns>
            public bool DoubleCompare(double a, double b) {
                // Evaluation stops at the first comparator that rejects the pair.
                return one.DoubleCompare(a, b) && other.DoubleCompare(a, b);
            }

            /// <summary>
            /// See as <seealso cref="FloatCompare" /> <see langword="true"/> if both inner comparators compare true
            /// </summary>
            /// <param name="a">first number</param>
            /// <param name="b">second number</param>
            /// <returns></returns>
            public bool FloatCompare(float a, float b) {
                return one.FloatCompare(a, b) && other.FloatCompare(a, b);
            }

            /// <summary>
            /// See as <seealso cref="IntCompare" /> <see langword="true"/> if both inner comparators compare true
            /// </summary>
            /// <param name="a">first number</param>
            /// <param name="b">second number</param>
            /// <returns></returns>
            public bool IntCompare(int a, int b) {
                return one.IntCompare(a, b) && other.IntCompare(a, b);
            }
        }
    }
}

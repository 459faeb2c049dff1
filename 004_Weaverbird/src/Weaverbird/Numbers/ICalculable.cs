namespace Weaverbird.Numbers
{
    public interface ICalculable<T>
    {
        T Value { get; set; }
        float Length { get;}
        double PreciseLength { get;}
        /// <summary>
        /// The parameter names differ, but each overload multiplies in place.
        /// </summary>
        void Multiply(int m_inverse);
        void Multiply(float m_override );
        void Multiply(double m_inverse);
        void Negate();
        void Subtract(T value);
        void Add(T value);
        void Add(T value, float p);
        void Add(T value, double p);
        
        /// <summary>
        /// Computes the squared distance from another, does not compute the actual distance
        /// Available in double and single precision.
        /// </summary>
        /// <param name="value">Another value whose homogeneity yoy are sure of</param>
        /// <returns>The squared length of {this-value}, single and double precision</returns>
        float DistanceToSquared(T value);
        /// <summary>
        /// The P suffix marks the double-precision form.
        /// </summary>
        double DistanceToSquaredP(T value);
        float DistanceTo(T value);
        double DistanceToP(T value);
        float DotProductTo(T value);
        double DotProductToP(T value);
    }
}

/*
 * Comparison strategy for pairs of double, float and int values, returning whether they match.
 */
namespace Weaverbird.Numbers
{
    public interface IPrecision
    {
        bool DoubleCompare(double a, double b);
        bool FloatCompare(float a, float b);
        bool IntCompare(int a, int b);
    }
}

/*
 * Keeps one shared table of 1/(n*n) as floats for n below INumberProvider.SuggestedLookUpSize,
 * filled once in the private constructor. The indexer reads the table for indices below that size
 * and computes the value for larger ones.
 */
using Weaverbird.Numbers;

sealed class InverseSquareTable
{
    public static InverseSquareTable Instance
    {
        get { return instance; }
    }

    private float[] values;
    private static readonly InverseSquareTable instance = new InverseSquareTable();

    private InverseSquareTable()
    {
        values = new float[INumberProvider.SuggestedLookUpSize];
        // Index 0 holds 1 because 1/(0*0) has no finite value.
        values[0] = 1f;
        for (int i = 1; i < INumberProvider.SuggestedLookUpSize; i++)
        {
            values[i] = InverseSquare(i);
        }
    }

    public float this[int index]
    {
        get
        {
            if (index < INumberProvider.SuggestedLookUpSize)
            {
                return values[index];
            }
            else
            {
                return InverseSquare(index);
            }
        }
    }

    internal float InverseSquare(int value)
    {
        return (1 / (float)(value * value));
    }
}

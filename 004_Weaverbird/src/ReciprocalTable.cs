/*
 * Shared lookup of 1/n for n below INumberProvider.SuggestedLookUpSize, built once when the type
 * initializes. Larger indices fall back to direct division.
 */
using Weaverbird.Numbers;

internal class ReciprocalTable
{
  private float[] reciprocals;
  private static readonly ReciprocalTable instance;

  static ReciprocalTable()
  {
    ReciprocalTable.instance = new ReciprocalTable();
  }

  private ReciprocalTable()
  {
    this.reciprocals = new float[INumberProvider.SuggestedLookUpSize];
    // Slot 0 holds 1 rather than a division by zero.
    this.reciprocals[0] = 1f;
    for (int index = 1; index < INumberProvider.SuggestedLookUpSize; ++index)
      this.reciprocals[index] = this.ComputeReciprocal(index);
  }

  public static ReciprocalTable Instance
  {
    get
    {
      return ReciprocalTable.instance;
    }
  }

  public float this[int index]
  {
    get
    {
      if (index < INumberProvider.SuggestedLookUpSize)
        return this.reciprocals[index];
      return this.ComputeReciprocal(index);
    }
  }

  public float ComputeReciprocal(int value)
  {
    return 1f / (float) value;
  }
}

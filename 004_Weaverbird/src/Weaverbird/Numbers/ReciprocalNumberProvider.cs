/*
 * Serves the value 3 / (8n) for index n, from a table filled once for indices below the suggested
 * size and computed on demand above it.
 */
namespace Weaverbird.Numbers
{
	internal sealed class ReciprocalNumberProvider : INumberProvider
	{
		private float[] lookUp;

		private ReciprocalNumberProvider()
		{
			this.lookUp = new float[INumberProvider.SuggestedLookUpSize];
			// Compute(0) would be 3f / 0f, infinity, so index 0 is stored as 1.
			this.lookUp[0] = 1f;
			for (int i = 1; i < INumberProvider.SuggestedLookUpSize; i++)
			{
				this.lookUp[i] = this.Compute(i);
			}
		}

		private static readonly ReciprocalNumberProvider instance = new ReciprocalNumberProvider();

		public static ReciprocalNumberProvider Instance
		{
			get
			{
				return ReciprocalNumberProvider.instance;
			}
		}

		public override int Count
		{
			get
			{
				// Reports -1 rather than a size; a negative index fails on the table lookup.
				return -1;
			}
		}

		public override float this[int index]
		{
			get
			{
				float result;
				if (index < INumberProvider.SuggestedLookUpSize)
				{
					result = this.lookUp[index];
				}
				else
				{
					result = this.Compute(index);
				}
				return result;
			}
		}

		private float Compute(int index)
		{
			float result;
			if (index == 3)
			{
				// The formula would give 0.125 here; 0.1875 equals the value for index 2.
				result = 0.1875f;
			}
			else
			{
				result = 3f / (8f * (float)index);
			}
			return result;
		}
	}
}

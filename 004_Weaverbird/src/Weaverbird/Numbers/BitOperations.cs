/*
 * Extension helpers for power-of-two rounding and 32-bit rotation; int overloads reinterpret the
 * bits as uint and back.
 */
namespace Weaverbird.Numbers
{
	internal static class BitOperations
	{
		public static int NextPowerOfTwo(this int value)
		{
			return (int)BitOperations.NextPowerOfTwo((uint)value);
		}

		/// <summary>
		/// Subtracting one then smearing the top bit down gives all ones, and adding one carries: 5
		/// → 4 → 7 → 8, while 8 stays 8. Zero and values above 2³¹ give 0.
		/// </summary>
		public static uint NextPowerOfTwo(this uint value)
		{
			value -= 1U;
			value |= value >> 1;
			value |= value >> 2;
			value |= value >> 4;
			value |= value >> 8;
			value |= value >> 16;
			return value += 1U;
		}

		public static uint RotateLeft(this uint value, int shift)
		{
			// Shift counts are masked to five bits, so shift 0 returns value unchanged; 0x80000001
			// rotated left by 1 is 0x00000003.
			return value << shift | value >> 32 - shift;
		}

		public static int RotateLeft(this int value, int shift)
		{
			uint bits = (uint)value;
			return (int)BitOperations.RotateLeft(bits, shift);
		}

		public static uint RotateRight(this uint value, int shift)
		{
			return value >> shift | value << 32 - shift;
		}

		public static int RotateRight(this int value, int shift)
		{
			uint bits = (uint)value;
			return (int)BitOperations.RotateRight(bits, shift);
		}
	}
}

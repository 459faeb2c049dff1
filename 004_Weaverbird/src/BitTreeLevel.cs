/*
 * Holds a bit array sized from an item count, together with spacing values that are all derived
 * from one cell size.
 */
using System.Collections;
using Weaverbird.Numbers;

internal class BitTreeLevel
{
    private BitArray bits;
    private float cellSize;
    private float span;
    private float extent;
    private int nodeCount;

    public BitTreeLevel(float cellSize, int count)
    {
        // If NextPowerOfTwo(count) returns 8, nodeCount is 15 and the bit array gets 16 bits.
        this.nodeCount = (BitOperations.NextPowerOfTwo(count) * 2) - 1;
        this.bits = new BitArray(this.nodeCount + 1);
        // With cellSize 2, extent is 10 and span is 8.
        this.extent = cellSize * 5f;
        this.cellSize = cellSize;
        this.span = this.extent - this.cellSize;
    }
}

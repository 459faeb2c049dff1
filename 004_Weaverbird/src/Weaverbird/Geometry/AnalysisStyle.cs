/*
 * Byte flag masks: Borders covers the low four bits, Creases the high four, and All both, since
 * 0x0F | 0xF0 = 0xFF.
 */
namespace Weaverbird.Geometry
{
    public enum AnalysisStyle : byte
    {
        All = 0xFF,
        Borders = 0x0F,
        Creases = 0xF0
    }
}

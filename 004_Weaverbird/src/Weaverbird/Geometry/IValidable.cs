/*
 * Contract for objects that report whether they are valid.
 */
namespace Weaverbird.Geometry
{
    public interface IValidable
    {
        bool IsValid { get; }
    }
}

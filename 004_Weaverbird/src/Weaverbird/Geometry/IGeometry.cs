/*
 * Geometry that can report validity, compare itself under a precision, and send itself to a
 * document.
 */
using Weaverbird.Storage;

namespace Weaverbird.Geometry
{
    public interface IGeometry : IValidable, IPrecisionEquatable
    {
        void SendToDocument(IDocument document);
    }
}

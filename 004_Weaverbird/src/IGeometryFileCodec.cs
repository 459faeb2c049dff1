/// <summary>
/// Reads a storage document from a stream and writes a sequence of geometries to a stream.
/// </summary>
internal interface IGeometryFileCodec
{
    // Methods
    Weaverbird.Storage.IDocument ReadDocument(System.IO.Stream stream);
    void WriteGeometries(System.Collections.Generic.IEnumerable<Weaverbird.Geometry.IGeometry> geometries, System.IO.Stream stream);
}

/*
 * Extension method that checks its three arguments for null, creates or overwrites the file at the
 * path, and has the codec write all geometries into that stream, which the using block closes even
 * when writing throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Weaverbird.Geometry;

internal static class GeometryFileExtensions {
    public static void WriteToFile(this IGeometryFileCodec format, IEnumerable<IGeometry> geometries,
        string path) {
        if (format == null) {
            throw new ArgumentNullException("format");
        }
        if (geometries == null) {
            throw new ArgumentNullException("obj");
        }
        if (path == null) {
            throw new ArgumentNullException("path");
        }
        using (
            FileStream fileStream = File.Open(path, FileMode.Create, FileAccess.Write)
            ) {
            format.WriteGeometries(geometries, fileStream);
        }
    }
}

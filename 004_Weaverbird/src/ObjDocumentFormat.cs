/*
 * Converts between OBJ-style text and Wesh meshes. Reading collects "v" positions and "f" index
 * lists line by line in ParseDocument. FlushWesh turns the pending lists into a validated,
 * compacted Wesh at each "o" line, at end of input and, for the grouping instance, when a vertex
 * line follows faces or an "o" line. Writing emits a header, then one "o" block per writable mesh,
 * turning 0-based face indices into OBJ's 1-based ones.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Weaverbird;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Storage;

internal class ObjDocumentFormat : IGeometryFileCodec
{
	/// <summary>
	/// When true, a vertex line that follows faces or an "o" line starts a fresh vertex list after
	/// flushing.
	/// </summary>
	private bool groupObjects;

	private ObjDocumentFormat(bool groupObjects)
	{
		this.groupObjects = groupObjects;
	}

	private static ObjDocumentFormat plainInstance = new ObjDocumentFormat(false);

	private static ObjDocumentFormat groupingInstance = new ObjDocumentFormat(true);

	public static ObjDocumentFormat GroupingInstance
	{
		get
		{
			return ObjDocumentFormat.groupingInstance;
		}
	}

	public IDocument ReadDocument(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (!stream.CanRead)
		{
			throw new ArgumentException("Reader must be able to read.");
		}
		if (!stream.CanSeek)
		{
			throw new ArgumentException("Reader must be able to seek.");
		}
		// The StreamReader is never disposed, so the caller's stream stays open after reading.
		Document document = this.ParseDocument(new StreamReader(stream));
		FileStream fileStream = stream as FileStream;
		if (fileStream != null)
		{
			string name = fileStream.Name;
			// Location is set only when the named file exists, while Name is derived from Location
			// either way; a file named bird.obj gives the name bird.
			if (!string.IsNullOrEmpty(name))
			{
				if (File.Exists(name))
				{
					document.Location = fileStream.Name;
				}
				document.Name = Path.GetFileNameWithoutExtension(document.Location);
			}
		}
		return document;
	}

	public void WriteGeometries(IEnumerable<IGeometry> geometries, Stream stream)
	{
		if (geometries == null)
		{
			throw new ArgumentNullException("objects");
		}
		if (stream == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (!stream.CanWrite)
		{
			throw new ArgumentException("Stream must be in write mode.");
		}
		// Output is ASCII with autoflush off; the Flush in finally pushes buffered text to the
		// stream even if a write throws, and the writer is not disposed, so the stream stays open.
		StreamWriter streamWriter = new StreamWriter(stream, Encoding.ASCII, 256);
		streamWriter.AutoFlush = false;
		try
		{
			streamWriter.WriteLine("# Weaverbird {0}", WbStatic.WbVersion.ToString());
			streamWriter.WriteLine();
			int num = 0;
			foreach (IGeometry geometry in geometries)
			{
				// Other geometry types are skipped, and the counter advances only for written
				// meshes, so names run Object0, Object1 with no gaps.
				IWrapperWesh<Wesh, Wb3fPoint> wrapperWesh = geometry as IWrapperWesh<Wesh, Wb3fPoint>;
				if (wrapperWesh != null)
				{
					string objectName = "Object" + num.ToString();
					num++;
					ObjDocumentFormat.WriteWesh(wrapperWesh, streamWriter, objectName);
				}
			}
			streamWriter.WriteLine("# End of file");
		}
		finally
		{
			streamWriter.Flush();
		}
	}

	private static void WriteWesh(IWrapperWesh<Wesh, Wb3fPoint> wesh, StreamWriter writer, string objectName)
	{
		if (objectName != null)
		{
			writer.WriteLine("o {0}", objectName);
		}
		else
		{
			writer.WriteLine("o");
		}
		writer.WriteLine();
		writer.WriteLine("# Vertex count: {0}", wesh.VertexLength);
		for (int i = 0; i < wesh.VertexLength; i++)
		{
			Wb3fPoint wb3fPoint = wesh.VertexAt(i);
			writer.WriteLine("v " + wb3fPoint.ToString("long"));
		}
		writer.WriteLine();
		writer.WriteLine("# Face count: {0}", wesh.FaceLength);
		for (int j = 0; j < wesh.FaceLength; j++)
		{
			WeshFace weshFace = wesh.FaceAt(j);
			if (weshFace.IsValid)
			{
				writer.Write("f ");
				// Stored indices are 0-based, so index 0 is written as 1.
				writer.Write(weshFace[0] + 1);
				for (int k = 1; k < weshFace.EdgesVerticesCount; k++)
				{
					writer.Write(" ");
					writer.Write((weshFace[k] + 1).ToString());
				}
			}
			else
			{
				// An invalid face still takes a line, so the header's face count can exceed the
				// number of f lines.
				writer.Write("# wrong face");
			}
			writer.WriteLine();
		}
		writer.WriteLine();
	}

	private Document ParseDocument(StreamReader reader)
	{
		List<Wb3fPoint> list = new List<Wb3fPoint>();
		List<WeshFace> list2 = new List<WeshFace>();
		Document document = new Document();
		ObjDocumentFormat.ParseState state = ObjDocumentFormat.ParseState.Initial;
		IFormatProvider invariantCulture = CultureInfo.InvariantCulture;
		string text;
		while ((text = reader.ReadLine()) != null)
		{
			if (text.Length >= 1)
			{
				char c = text[0];
				if (c <= 'f')
				{
					switch (c)
					{
					case '#':
						continue;
					case 'f':
					{
						string[] array = text.Split(new char[]
						{
							' '
						}, StringSplitOptions.RemoveEmptyEntries);
						// At least two indices are needed. Each token keeps only the part before
						// its first '/', so "f 3/1/2 4 5" gives indices 2, 3, 4; a non-numeric
						// index makes int.Parse throw.
						if (array.Length < 3)
						{
							continue;
						}
						WeshFace weshFace = new WeshFace(array.Length - 1);
						for (int i = 1; i < array.Length; i++)
						{
							int num = array[i].IndexOf("/");
							if (num != -1)
							{
								array[i] = array[i].Substring(0, num);
							}
							weshFace.Add(int.Parse(array[i], invariantCulture) - 1);
						}
						list2.Add(weshFace);
						state = ObjDocumentFormat.ParseState.Faces;
						continue;
					}
					default:
						continue;
					}
				}
				else if (c != 'o')
				{
					// Matches only "v" lines; "vn" and "vt" lines are ignored.
					if (c == 'v' && (text.Length == 1 || char.IsWhiteSpace(text[1])))
					{
						// Pending faces are flushed with the current vertices before this vertex
						// opens a new list; FlushWesh itself never clears the vertex list.
						if (this.groupObjects && state == ObjDocumentFormat.ParseState.Faces)
						{
							this.FlushWesh(ref list, ref list2, document);
							list = new List<Wb3fPoint>();
						}
						string[] array = text.Split(new char[]
						{
							' '
						}, StringSplitOptions.RemoveEmptyEntries);
						if (array.Length >= 4)
						{
							list.Add(new Wb3fPoint(float.Parse(array[1], invariantCulture), float.Parse(array[2], invariantCulture), float.Parse(array[3], invariantCulture)));
							state = ObjDocumentFormat.ParseState.Vertices;
						}
					}
				}
				else
				{
					// Flushes whatever was gathered since the last flush but keeps the vertex
					// list, so in plain mode later faces can index earlier vertices, matching
					// OBJ's file-wide numbering. Setting Faces makes the next vertex line start a
					// new list in grouping mode.
					if (state != ObjDocumentFormat.ParseState.Initial)
					{
						this.FlushWesh(ref list, ref list2, document);
					}
					state = ObjDocumentFormat.ParseState.Faces;
				}
			}
		}
		this.FlushWesh(ref list, ref list2, document);
		return document;
	}

	private void FlushWesh(ref List<Wb3fPoint> vertices, ref List<WeshFace> faces, Document document)
	{
		// Only the faces list is reset through its ref parameter. A mesh is built only when both
		// lists are non-empty, and an invalid one aborts the whole read with an exception.
		Wb3fPoint[] array = vertices.ToArray();
		WeshFace[] array2 = faces.ToArray();
		faces = new List<WeshFace>();
		if (array.Length > 0 && array2.Length > 0)
		{
			Wesh wesh = new Wesh(array, array2);
			if (!wesh.IsValid)
			{
				throw new InvalidOperationException("This file contains an invalid mesh");
			}
			wesh.Compact();
			document.Add(wesh);
		}
	}

	/// <summary>
	/// Initial lasts until the first vertex, face or "o" line; Faces follows a face or "o" line.
	/// </summary>
	private enum ParseState
	{
		Initial,
		Vertices,
		Faces
	}
}

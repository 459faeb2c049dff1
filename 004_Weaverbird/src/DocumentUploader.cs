/*
 * Sends a document as a multipart/form-data HTTP POST. The document is written compressed into
 * memory, rewound, and streamed as the file part, after the document's Data entries sent as plain
 * form fields. TryUploadReport wraps the upload and turns failures into a message instead of an
 * exception.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

internal static class DocumentUploader
{
	private const string UploadUrl = "http://reports.example/upload/";

	internal static void UploadReport(Weaverbird.Storage.Document document)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			document.WriteCompressed(memoryStream, "report.wbx");
			// Rewind so PostFile reads from the start; without this the file part would be empty.
			memoryStream.Position = 0L;
			DocumentUploader.PostFile(UploadUrl, memoryStream, "f.wbz", "filename", "application/octet-stream", document.Data);
		}
	}

	internal static bool TryUploadReport(Weaverbird.Storage.Document document, out string error)
	{
		try
		{
			DocumentUploader.UploadReport(document);
			error = null;
			return true;
		}
		catch (WebException ex)
		{
			// An HTTP response yields its status description, any other response a fixed text, a
			// DNS failure a connection message, and anything else the exception text.
			WebResponse response = ex.Response;
			if (response != null)
			{
				HttpWebResponse httpWebResponse = response as HttpWebResponse;
				if (httpWebResponse != null)
				{
					error = httpWebResponse.StatusDescription;
					return false;
				}
				error = "Unknown response.";
				return false;
			}
			else
			{
				if (ex.Status == WebExceptionStatus.NameResolutionFailure)
				{
					error = "Impossible to connect with server.";
					return false;
				}
				error = ex.Message;
				return false;
			}
		}
		catch (Exception ex2)
		{
			error = ex2.Message;
		}
		return false;
	}

	private static string PostFile(string url, Stream file, string fileName, string paramName, string contentType, NameValueCollection fields)
	{
		if (file == null)
		{
			throw new ArgumentNullException("file");
		}
		// The boundary is built from the current tick count in hex, so it varies per call; each
		// part is preceded by CRLF, "--" and this boundary.
		string str = "---------------------------" + DateTime.Now.Ticks.ToString("x");
		byte[] bytes = Encoding.ASCII.GetBytes("\r\n--" + str + "\r\n");
		HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
		httpWebRequest.ContentType = "multipart/form-data; boundary=" + str;
		httpWebRequest.Method = "POST";
		httpWebRequest.KeepAlive = true;
		Stream requestStream = httpWebRequest.GetRequestStream();
		string format = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
		// With null fields only the file part is sent. Each key gets its own part, and fields[key]
		// joins multiple values with commas, as NameValueCollection does.
		if (fields != null)
		{
			foreach (string text in fields.Keys)
			{
				requestStream.Write(bytes, 0, bytes.Length);
				string s = string.Format(format, text, fields[text]);
				byte[] bytes2 = Encoding.UTF8.GetBytes(s);
				requestStream.Write(bytes2, 0, bytes2.Length);
			}
		}
		requestStream.Write(bytes, 0, bytes.Length);
		string format2 = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
		string s2 = string.Format(format2, paramName, fileName, contentType);
		byte[] bytes3 = Encoding.UTF8.GetBytes(s2);
		requestStream.Write(bytes3, 0, bytes3.Length);
		byte[] array = new byte[4096];
		int count;
		while ((count = file.Read(array, 0, array.Length)) != 0)
		{
			requestStream.Write(array, 0, count);
		}
		// The multipart body ends with the boundary plus a trailing "--", and the request stream
		// is closed before the response is read.
		byte[] bytes4 = Encoding.ASCII.GetBytes("\r\n--" + str + "--\r\n");
		requestStream.Write(bytes4, 0, bytes4.Length);
		requestStream.Close();
		// The response body is read to the end and returned; UploadReport ignores it.
		using (WebResponse response = httpWebRequest.GetResponse())
		{
			using (Stream responseStream = response.GetResponseStream())
			{
				using (StreamReader streamReader = new StreamReader(responseStream))
				{
					return streamReader.ReadToEnd();
				}
			}
		}
	}
}

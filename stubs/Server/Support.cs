// Stand-in for the app's backend server: request forms, replies and PNG images.
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;
using StbImageWriteSharp;

namespace StandInServer
{
    /// <summary>
    /// The fields of a request: an urlencoded body, a multipart/form-data body or the query string.
    /// Every field is kept as bytes, so text fields and file parts are read the same way.
    /// </summary>
    public sealed class FormData
    {
        private readonly Dictionary<string, byte[]> values = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, string> fileNames = new Dictionary<string, string>();

        public IEnumerable<string> Names
        {
            get { return values.Keys; }
        }

        /// <summary>The field as UTF-8 text, or "" when it was not sent.</summary>
        public string Text(string name)
        {
            byte[] data;
            return values.TryGetValue(name, out data) ? Encoding.UTF8.GetString(data) : string.Empty;
        }

        /// <summary>The field as bytes, or null when it was not sent.</summary>
        public byte[] Bytes(string name)
        {
            byte[] data;
            return values.TryGetValue(name, out data) ? data : null;
        }

        /// <summary>The file name of a file part, or "" when the part had none.</summary>
        public string FileName(string name)
        {
            string fileName;
            return fileNames.TryGetValue(name, out fileName) ? fileName : string.Empty;
        }

        public static FormData Read(HttpListenerRequest request)
        {
            FormData form = new FormData();
            form.AddQuery(request.Url == null ? string.Empty : request.Url.Query);
            if (!request.HasEntityBody)
            {
                return form;
            }
            byte[] body;
            using (MemoryStream memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            string contentType = request.ContentType ?? string.Empty;
            if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            {
                form.AddMultipart(body, HeaderParameter(contentType, "boundary"));
            }
            else
            {
                form.AddQuery(Encoding.UTF8.GetString(body));
            }
            return form;
        }

        private void AddQuery(string text)
        {
            var query = HttpUtility.ParseQueryString(text.TrimStart('?'), Encoding.UTF8);
            foreach (string key in query.AllKeys)
            {
                if (key != null)
                {
                    values[key] = Encoding.UTF8.GetBytes(query[key] ?? string.Empty);
                }
            }
        }

        /// <summary>
        /// Splits a multipart body on its boundary. Each part has header lines, an empty line and
        /// its content, which ends at the CRLF before the next boundary line.
        /// </summary>
        private void AddMultipart(byte[] body, string boundary)
        {
            if (string.IsNullOrEmpty(boundary))
            {
                return;
            }
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            byte[] nextDelimiter = Encoding.ASCII.GetBytes("\r\n--" + boundary);
            byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int position = IndexOf(body, delimiter, 0);
            while (position >= 0)
            {
                int partStart = position + delimiter.Length;
                if (partStart + 1 < body.Length && body[partStart] == '-' && body[partStart + 1] == '-')
                {
                    break;
                }
                int headersStart = partStart + 2;
                int headersEnd = IndexOf(body, headerEnd, headersStart);
                if (headersEnd < 0)
                {
                    break;
                }
                int contentStart = headersEnd + headerEnd.Length;
                // The content ends at the CRLF that starts the next boundary line.
                int contentEnd = IndexOfBoundary(body, nextDelimiter, contentStart);
                if (contentEnd < 0)
                {
                    break;
                }
                string headers = Encoding.UTF8.GetString(body, headersStart, headersEnd - headersStart);
                AddPart(headers, body.AsSpan(contentStart, contentEnd - contentStart).ToArray());
                position = contentEnd + 2;
            }
        }

        private void AddPart(string headers, byte[] content)
        {
            foreach (string line in headers.Split("\r\n"))
            {
                int colon = line.IndexOf(':');
                if (colon < 0 || !line.Substring(0, colon).Trim().Equals("Content-Disposition", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string disposition = line.Substring(colon + 1);
                string name = HeaderParameter(disposition, "name");
                if (string.IsNullOrEmpty(name))
                {
                    return;
                }
                values[name] = content;
                string fileName = HeaderParameter(disposition, "filename");
                if (!string.IsNullOrEmpty(fileName))
                {
                    fileNames[name] = fileName;
                }
                return;
            }
        }

        /// <summary>Reads `key=value` or `key="value"` out of a header such as Content-Type.</summary>
        private static string HeaderParameter(string header, string key)
        {
            foreach (string piece in header.Split(';'))
            {
                int equals = piece.IndexOf('=');
                if (equals < 0 || !piece.Substring(0, equals).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                return piece.Substring(equals + 1).Trim().Trim('"');
            }
            return string.Empty;
        }

        /// <summary>A boundary line counts only when "--" or CRLF follows it, so data that merely contains it is kept.</summary>
        private static int IndexOfBoundary(byte[] data, byte[] delimiter, int start)
        {
            int found = IndexOf(data, delimiter, start);
            while (found >= 0)
            {
                int after = found + delimiter.Length;
                if (after + 1 < data.Length && ((data[after] == '-' && data[after + 1] == '-') || (data[after] == '\r' && data[after + 1] == '\n')))
                {
                    return found;
                }
                found = IndexOf(data, delimiter, found + 1);
            }
            return -1;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            int found = data.AsSpan(start).IndexOf(pattern);
            return found < 0 ? -1 : start + found;
        }
    }

    /// <summary>An HTTP reply: status code, content type and body.</summary>
    public sealed class Reply
    {
        public int StatusCode { get; private set; }
        public string ContentType { get; private set; }
        public byte[] Body { get; private set; }

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>Compact JSON; text other than quotes, backslashes and control characters is written as it is.</summary>
        public static Reply Json(JsonNode node)
        {
            return Json(ToText(node));
        }

        public static string ToText(JsonNode node)
        {
            return node.ToJsonString(JsonOptions);
        }

        /// <summary>UTF-8 without a BOM, exactly the given text.</summary>
        public static Reply Json(string text)
        {
            return new Reply { StatusCode = 200, ContentType = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) };
        }

        public static Reply Html(string title, string bodyHtml)
        {
            string page = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(title)
                + "</title></head><body><h1>" + WebUtility.HtmlEncode(title) + "</h1>" + bodyHtml + "</body></html>";
            return new Reply { StatusCode = 200, ContentType = "text/html; charset=utf-8", Body = Encoding.UTF8.GetBytes(page) };
        }

        public static Reply Text(string text)
        {
            return new Reply { StatusCode = 200, ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) };
        }

        public static Reply Data(string contentType, byte[] body)
        {
            return new Reply { StatusCode = 200, ContentType = contentType, Body = body };
        }

        public static Reply Error(int statusCode, string message)
        {
            return new Reply { StatusCode = statusCode, ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(message) };
        }
    }

    /// <summary>PNG images, written by StbImageWriteSharp.</summary>
    public static class Png
    {
        /// <summary>A PNG of the given size filled with one colour.</summary>
        public static byte[] Filled(int width, int height, byte red, byte green, byte blue)
        {
            byte[] pixels = new byte[width * height * 3];
            for (int i = 0; i < pixels.Length; i += 3)
            {
                pixels[i] = red;
                pixels[i + 1] = green;
                pixels[i + 2] = blue;
            }
            using (MemoryStream png = new MemoryStream())
            {
                new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, png);
                return png.ToArray();
            }
        }
    }
}

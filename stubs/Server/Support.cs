// Stand-in for the app's backend server: request forms, replies and a small PNG encoder.
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;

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

        public bool Has(string name)
        {
            return values.ContainsKey(name);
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

    /// <summary>Writes an RGB image as a PNG file: signature, IHDR, one zlib IDAT, IEND.</summary>
    public static class Png
    {
        private static readonly uint[] CrcTable = BuildCrcTable();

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
            return Encode(width, height, pixels);
        }

        /// <summary>Encodes rows of 8-bit RGB pixels, top row first.</summary>
        public static byte[] Encode(int width, int height, byte[] rgb)
        {
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;   // bit depth
            header[9] = 2;   // colour type: RGB
            byte[] compressed;
            using (MemoryStream memory = new MemoryStream())
            {
                using (ZLibStream zlib = new ZLibStream(memory, CompressionLevel.Optimal, true))
                {
                    int stride = width * 3;
                    for (int row = 0; row < height; row++)
                    {
                        zlib.WriteByte(0);   // filter: none
                        zlib.Write(rgb, row * stride, stride);
                    }
                }
                compressed = memory.ToArray();
            }
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteBigEndian(length, 0, (uint)data.Length);
            byte[] typeAndData = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
            Array.Copy(data, 0, typeAndData, 4, data.Length);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, Crc(typeAndData));
            stream.Write(length);
            stream.Write(typeAndData);
            stream.Write(crc);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint Crc(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFF;
        }

        private static uint[] BuildCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }
    }
}

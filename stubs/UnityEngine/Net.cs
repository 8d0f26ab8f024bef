// Stand-in for UnityEngine's WWW, WWWForm and AssetBundle: real HTTP GET and POST (form-encoded, or
// multipart when binary data is added) and file:// reads, finished in real time while frames run.
// An asset bundle's bytes name its model; mainAsset is a placeholder object of that name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { files.Add(new KeyValuePair<string, byte[]>(fieldName, contents)); }

        /// <summary>The body as it is when the request is made: later fields are not sent.</summary>
        internal HttpContent ToContent()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields.ToArray());
            MultipartFormDataContent multipart = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> f in fields) multipart.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
            foreach (KeyValuePair<string, byte[]> f in files)
            {
                bool png = f.Value.Length > 8 && f.Value[0] == 0x89 && f.Value[1] == (byte)'P';
                ByteArrayContent part = new ByteArrayContent(f.Value);
                part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(png ? "image/png" : "application/octet-stream");
                multipart.Add(part, f.Key, f.Key + (png ? ".png" : ".dat"));
            }
            return multipart;
        }
    }

    public class WWW : YieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task task;
        byte[] body = new byte[0];
        string errorText;
        Texture2D textureValue;
        AssetBundle bundleValue;

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            HttpContent content = form?.ToContent();
            task = Fetch(url, content);
            lock (Engine.pendingRequests) Engine.pendingRequests.Add(task);
        }

        async Task Fetch(string address, HttpContent content)
        {
            try
            {
                if (address.StartsWith("file://"))
                {
                    string path = Uri.UnescapeDataString(address.Substring("file://".Length));
                    if (File.Exists(path)) body = await File.ReadAllBytesAsync(path);
                    else errorText = "no file " + path;
                    return;
                }
                using (HttpResponseMessage response = content == null ? await client.GetAsync(address) : await client.PostAsync(address, content))
                {
                    body = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                errorText = e is TaskCanceledException ? "no answer in time" : "no connection";
            }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0.5f; } }
        public string error { get { return isDone ? errorText : null; } }
        public byte[] bytes { get { return isDone ? body : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get
            {
                if (textureValue == null)
                {
                    textureValue = new Texture2D(8, 8);
                    textureValue.LoadImage(bytes);
                }
                return textureValue;
            }
        }

        /// <summary>Frees the download: its bytes and texture are gone.</summary>
        public void Dispose()
        {
            body = new byte[0];
            textureValue = null;
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundleValue == null && isDone && errorText == null) bundleValue = AssetBundle.FromBytes(body);
                return bundleValue;
            }
        }
    }

    public class AssetBundle : Object
    {
        Object main;

        internal static AssetBundle FromBytes(byte[] data)
        {
            string model = Encoding.UTF8.GetString(data).Trim();
            if (model.Length == 0) return null;
            return new AssetBundle { name = model };
        }

        /// <summary>The model the host registered under Bundles/NAME, else a blank placeholder of that name.</summary>
        public Object mainAsset
        {
            get
            {
                if (main == null) main = Resources.Load<GameObject>("Bundles/" + name) ?? Engine.BuildAsset(() => new GameObject(name));
                return main;
            }
        }

        public void Unload(bool unloadAllLoadedObjects) { }
    }
}

// Stand-in for Unity's web requests (UnityEngine.Networking, WWW, WWWForm), not the real ones: real
// HTTP on a background thread. The environment variable STUB_SERVER (e.g. http://127.0.0.1:8085)
// replaces scheme, host and port of every address, so that the vendor's servers can be stood in for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    public class MultipartFormFileSection : IMultipartFormSection
    {
        public MultipartFormFileSection(string name, byte[] data, string fileName, string contentType)
        {
            sectionName = name;
            sectionData = data;
            this.fileName = fileName;
            this.contentType = contentType;
        }

        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string fileName { get; }
        public string contentType { get; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text
        {
            get { return data == null ? "" : Encoding.UTF8.GetString(data); }
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        readonly string method;
        byte[] body;
        string contentType;
        HttpWebRequest request;
        long length;
        long received;
        volatile bool done;
        volatile bool aborted;

        UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public DownloadHandler downloadHandler { get; set; } = new DownloadHandlerBuffer();
        public int timeout { get; set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        public bool isDone
        {
            get { return done; }
        }

        public ulong downloadedBytes
        {
            get { return (ulong)Interlocked.Read(ref received); }
        }

        public float downloadProgress
        {
            get { return done ? 1 : length > 0 ? (float)Interlocked.Read(ref received) / length : 0; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET");
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST") { body = formData.data, contentType = "application/x-www-form-urlencoded" };
        }

        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            string boundary = Guid.NewGuid().ToString("N");
            var stream = new MemoryStream();
            foreach (var section in multipartFormSections)
            {
                Write(stream, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + section.sectionName + "\"; filename=\"" + section.fileName + "\"\r\nContent-Type: " + section.contentType + "\r\n\r\n");
                stream.Write(section.sectionData, 0, section.sectionData.Length);
                Write(stream, "\r\n");
            }
            Write(stream, "--" + boundary + "--\r\n");
            return new UnityWebRequest(uri, "POST") { body = stream.ToArray(), contentType = "multipart/form-data; boundary=" + boundary };
        }

        static void Write(Stream stream, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        // The address as the STUB_SERVER setting points it; one that is not http or https fails, as in Unity.
        internal static string Address(string url)
        {
            string server = Environment.GetEnvironmentVariable("STUB_SERVER");
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                throw new WebException("Cannot resolve destination host");
            if (string.IsNullOrEmpty(server))
                return url;
            return server.TrimEnd('/') + uri.PathAndQuery;
        }

        public AsyncOperation Send()
        {
            return SendWebRequest();
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Sending twice starts a second transfer in this stub, unlike Unity, which throws
            // InvalidOperationException once a request has been sent.
            new Thread(Transfer) { IsBackground = true }.Start();
            return new UnityWebRequestAsyncOperation { done = () => done };
        }

        void Transfer()
        {
            try
            {
                request = (HttpWebRequest)WebRequest.Create(Address(url));
                request.Method = method;
                if (timeout > 0)
                    request.Timeout = request.ReadWriteTimeout = timeout * 1000;
                if (aborted)
                    throw new WebException("Request aborted");
                if (body != null)
                {
                    request.ContentType = contentType;
                    using (var s = request.GetRequestStream())
                        s.Write(body, 0, body.Length);
                }
                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException e) when (e.Response != null)
                {
                    response = (HttpWebResponse)e.Response;
                }
                using (response)
                using (var s = response.GetResponseStream())
                {
                    length = response.ContentLength;
                    var data = new MemoryStream();
                    var buffer = new byte[65536];
                    int n;
                    while ((n = s.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        data.Write(buffer, 0, n);
                        Interlocked.Add(ref received, n);
                    }
                    downloadHandler.data = data.ToArray();
                    if ((int)response.StatusCode >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.StatusDescription;
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = aborted ? "Request aborted" : e.Message;
            }
            done = true;
        }

        public void Abort()
        {
            aborted = true;
            request?.Abort();
        }

        /// <summary>
        /// Dispose does nothing in this stub, while Unity's releases the request's resources.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            fields.Append(fields.Length == 0 ? "" : "&").Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value));
        }

        internal byte[] data
        {
            get { return Encoding.UTF8.GetBytes(fields.ToString()); }
        }
    }

    // Downloads in the background from the moment it is made.
    public class WWW
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public bool isDone
        {
            get { return request.isDone; }
        }

        public float progress
        {
            get { return request.downloadProgress; }
        }

        public string error
        {
            get { return request.isNetworkError || request.isHttpError ? request.error : null; }
        }

        public byte[] bytes
        {
            get { return request.downloadHandler.data; }
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}

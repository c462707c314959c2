// Stand-in for the Unity engine: UnityWebRequest. A local path or file:// URL is read from disk; an
// http(s) URL goes through .NET's WebClient. The request ends within SendWebRequest.
using System;
using System.IO;
using System.Net;

namespace UnityEngine.Networking
{
    public partial class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }
    public partial class DownloadHandlerBuffer : DownloadHandler { }
    public partial class UploadHandler : IDisposable { public byte[] data { get; internal set; } public string contentType { get; set; } public void Dispose() { } }
    public partial class UnityWebRequestAsyncOperation : AsyncOperation { public UnityWebRequest webRequest { get; internal set; } }

    public partial class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbDELETE = "DELETE";

        private readonly System.Collections.Generic.Dictionary<string, string> mHeaders = new System.Collections.Generic.Dictionary<string, string>();
        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandlerBuffer();
        public UploadHandler uploadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest() { }
        public UnityWebRequest(string pUrl, string pMethod) { url = pUrl; method = pMethod; }
        public UnityWebRequest(string pUrl, string pMethod, DownloadHandler pDownload, UploadHandler pUpload) { url = pUrl; method = pMethod; downloadHandler = pDownload; uploadHandler = pUpload; }
        public static UnityWebRequest Get(string pUrl) { return new UnityWebRequest(pUrl, kHttpVerbGET); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                var lUri = url.Contains("://") ? new Uri(url) : null;
                if (lUri == null || lUri.IsFile)
                {
                    var lPath = lUri == null ? url : lUri.LocalPath;
                    if (File.Exists(lPath)) { downloadHandler.data = File.ReadAllBytes(lPath); responseCode = 200; result = Result.Success; }
                    else { error = "Cannot connect to destination host"; result = Result.ConnectionError; }
                }
                else
                {
                    using (var lClient = new WebClient())
                    {
                        foreach (var h in mHeaders) lClient.Headers[h.Key] = h.Value;
                        if (uploadHandler?.contentType != null) lClient.Headers[HttpRequestHeader.ContentType] = uploadHandler.contentType;
                        downloadHandler.data = method == kHttpVerbGET ? lClient.DownloadData(lUri) : lClient.UploadData(lUri, method, uploadHandler?.data ?? new byte[0]);
                        // Any answer that does not throw is reported as 200 in this stub. Unity's
                        // responseCode holds the status the server actually sent, such as 201 or
                        // 204.
                        responseCode = 200; result = Result.Success;
                    }
                }
            }
            catch (WebException e) when (e.Response is HttpWebResponse lResponse)
            {
                responseCode = (long)lResponse.StatusCode; error = "HTTP/1.1 " + responseCode + " " + lResponse.StatusDescription; result = Result.ProtocolError;
                using (var lStream = lResponse.GetResponseStream()) using (var lMemory = new MemoryStream()) { lStream.CopyTo(lMemory); downloadHandler.data = lMemory.ToArray(); }
            }
            catch (Exception e) { error = e.Message; result = Result.ConnectionError; }
            isDone = true;
            downloadHandler.isDone = true;
            var lOperation = new UnityWebRequestAsyncOperation { webRequest = this };
            lOperation.Complete();
            return lOperation;
        }
        public void Dispose() { }
    }
}

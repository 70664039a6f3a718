// Stand-in for the Unity engine: downloading asset bundles with UnityWebRequest.
using System;

namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly string url;
        internal DownloadHandlerAssetBundle(string url) { this.url = url; }
        public AssetBundle assetBundle { get; private set; }
        internal override void Receive(byte[] received)
        {
            base.Receive(received);
            // The bundle is made from the URL's file name alone and ignores the received bytes,
            // unlike Unity, which decodes the downloaded data.
            assetBundle = new AssetBundle(System.IO.Path.GetFileName(new Uri(url).AbsolutePath));
        }
        public static AssetBundle GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri), null);
    }
}

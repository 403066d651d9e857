// Stand-in for UnityEngine.WWW (Unity 4.6 engine): reads file:// and loopback http URLs for real, done two frames after it starts; other hosts fail as unreachable.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public string url { get; private set; }
		int startFrame = Time.frameCount;
		byte[] data;
		string failure;
		Task<byte[]> request;
		AssetBundle bundle;

		public WWW(string url)
		{
			this.url = url;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) failure = "Malformed URL: " + url;
			else if (uri.IsFile) {
				if (File.Exists(uri.LocalPath)) data = File.ReadAllBytes(uri.LocalPath);
				else failure = "Couldn't open file " + uri.LocalPath;
			}
			else if (uri.Scheme.StartsWith("http") && uri.IsLoopback) request = new HttpClient().GetByteArrayAsync(uri);
			else failure = "Couldn't resolve host name " + uri.Host;
		}

		/// <summary>
		/// The version is ignored and nothing is cached, so each call reads the URL afresh; Unity
		/// keeps downloaded asset bundles in its cache by version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public bool isDone { get { return Time.frameCount - startFrame >= 2 && (request == null || request.IsCompleted); } }
		public float progress { get { return isDone ? 1f : Mathf.Clamp01((Time.frameCount - startFrame) / 2f) * 0.9f; } }
		public override bool keepWaiting { get { return !isDone; } }

		public string error
		{
			get
			{
				if (!isDone) return null;
				if (request != null && data == null && failure == null) {
					if (request.IsCompletedSuccessfully) data = request.Result;
					else failure = request.Exception.GetBaseException().Message;
				}
				return failure;
			}
		}
		public byte[] bytes { get { return error == null && isDone ? data : null; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				return b == null ? "" : Encoding.UTF8.GetString(b).TrimStart('\uFEFF');
			}
		}
		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && bytes != null) bundle = AssetBundle.FromText(text, url);
				return bundle;
			}
		}

		public void Dispose() { data = null; request = null; }
	}
}

// Stand-in for Unity's UnityEngine.WWW: real HTTP to the host named by GAME_SERVER_URL; unset, no network.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		internal static readonly System.Collections.Concurrent.ConcurrentDictionary<Task, bool> inFlight = new System.Collections.Concurrent.ConcurrentDictionary<Task, bool>();
		volatile bool done;
		byte[] data;
		readonly string cacheKey;

		public string error { get; private set; }

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form, null)
		{
		}

		WWW(string url, WWWForm form, string cacheKey)
		{
			this.cacheKey = cacheKey;
			if (cacheKey != null && Caching.cached.ContainsKey(cacheKey))
			{
				done = true;
				return;
			}
			string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (string.IsNullOrEmpty(server))
			{
				error = "no network";
				done = true;
				return;
			}
			Task request = null;
			request = Task.Run(async () =>
			{
				try
				{
					// Only the path and query of the given URL are kept and sent to
					// GAME_SERVER_URL, unlike Unity, which requests the URL as given.
					Uri target = new Uri(server.TrimEnd('/') + new Uri(url).PathAndQuery);
					using HttpResponseMessage answer = form == null ? await client.GetAsync(target) : await client.PostAsync(target, new FormUrlEncodedContent(form.fields));
					data = await answer.Content.ReadAsByteArrayAsync();
					if (!answer.IsSuccessStatusCode)
					{
						error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
					}
					else if (cacheKey != null)
					{
						Caching.cached.TryAdd(cacheKey, true);
					}
				}
				catch (Exception e)
				{
					error = e.Message;
				}
				done = true;
			});
			inFlight.TryAdd(request, true);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url, null, version + " " + url);
		}

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get { return done ? 1f : 0f; }
		}

		public string text
		{
			get { return data == null ? "" : Encoding.UTF8.GetString(data); }
		}

		public Texture2D texture
		{
			// This is always a new blank 2×2 texture, whatever was downloaded, unlike Unity, which
			// decodes the image data.
			get { return new Texture2D(2, 2, TextureFormat.RGBA32, false); }
		}

		public Texture2D textureNonReadable
		{
			get { return texture; }
		}

		public AssetBundle assetBundle
		{
			get { return done && error == null ? new AssetBundle() : null; }
		}
	}
}

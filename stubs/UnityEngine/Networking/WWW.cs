// Stand-in for the engine's UnityEngine.WWW and WWWForm: a real HTTP request (GET, or POST when a
// body is given), or the read of a file URL, that a coroutine can wait on, with the response text,
// bytes, headers and error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient();

		volatile bool done;

		byte[] responseBytes = new byte[0];

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			responseHeaders = new Dictionary<string, string>();
			// A file URL reads the local file, as the engine's WWW does.
			if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && uri.IsFile)
			{
				try
				{
					responseBytes = System.IO.File.ReadAllBytes(uri.LocalPath);
				}
				catch (Exception e)
				{
					error = e.Message;
				}
				done = true;
				return;
			}
			Task.Run(() => Send(url, postData, headers));
		}

		async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
				}
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> header in headers)
					{
						if (header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
						{
							if (request.Content != null)
							{
								request.Content.Headers.Remove(header.Key);
								request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
							}
						}
						else
						{
							request.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					}
				}
				using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
				{
					responseBytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					Dictionary<string, string> received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					received["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers.Concat(response.Content.Headers))
					{
						received[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
					}
					responseHeaders = received;
					if (!response.IsSuccessStatusCode)
					{
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				error = (e.InnerException ?? e).Message;
			}
			finally
			{
				done = true;
			}
		}

		public bool isDone
		{
			get { return done; }
		}

		public string error { get; private set; }

		public Dictionary<string, string> responseHeaders { get; private set; }

		public byte[] bytes
		{
			// Before the request finishes this returns an empty array without any message, whereas
			// Unity's WWW logs an error when an unfinished download is read.
			get { return done ? responseBytes : new byte[0]; }
		}

		public string text
		{
			get
			{
				byte[] data = bytes;
				int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, start, data.Length - start);
			}
		}

		public override bool keepWaiting
		{
			get { return !done; }
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
	}
}

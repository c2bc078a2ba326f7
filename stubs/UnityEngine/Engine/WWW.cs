// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient, honouring the standard HTTP proxy setting.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = true }) { Timeout = TimeSpan.FromSeconds(15) };
		readonly Task task;
		string _text = "", _error;
		byte[] _bytes = new byte[0];

		public string url { get; private set; }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			HttpRequestMessage req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (form != null) req.Content = new FormUrlEncodedContent(form.fields);
			task = Fetch(req);
			// A request completes before the next frame, so that runs are repeatable.
			try { task.Wait(); } catch (Exception) { }
		}

		async Task Fetch(HttpRequestMessage req)
		{
			try
			{
				HttpResponseMessage res = await client.SendAsync(req).ConfigureAwait(false);
				_bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				_text = System.Text.Encoding.UTF8.GetString(_bytes);
				if (!res.IsSuccessStatusCode) _error = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e)
			{
				_error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? _error : null; } }
		public string text { get { return isDone ? _text : ""; } }
		public byte[] bytes { get { return _bytes; } }
		/// <summary>A picture: there is no renderer, so a blank texture named after the URL.</summary>
		public Texture2D texture { get { return new Texture2D(4, 4) { name = url }; } }
		public void Dispose() { }
	}
}

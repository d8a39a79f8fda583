// Stands in for the Unity engine (WWW and WWWForm: a real HTTP request, done synchronously).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { m_fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
	}

	public class WWW
	{
		static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text { get; private set; }
		public string error { get; private set; }

		public WWW(string url, WWWForm form)
		{
			text = "";
			try
			{
				var req = new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.m_fields) };
				using (var res = s_http.Send(req))
				{
					using (var r = new System.IO.StreamReader(res.Content.ReadAsStream())) text = r.ReadToEnd();
					if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e is TaskCanceledException || e is TimeoutException ? "Request timeout" : e.Message; }
		}
	}
}

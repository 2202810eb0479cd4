// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP POST of the url-encoded form. HttpClient follows the
// standard http_proxy variable.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;
		string body = "", failure;

		public WWW(string url, WWWForm form) { task = Post(url, form); }

		async Task Post(string url, WWWForm form)
		{
			try
			{
				using (HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
				{
					body = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { failure = e.Message; }
		}

		/// <summary>Null on success; the answer's status or the failure otherwise.</summary>
		public string error { get { Wait(); return failure; } }
		public string text { get { Wait(); return body; } }
		internal void Wait() { task.Wait(); }
	}
}

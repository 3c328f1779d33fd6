// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP request, POST with the form's
// fields, GET without. The WWW_SERVER setting (e.g. http://127.0.0.1:8080) sends every request to
// that server, the URL's path and query kept.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW
    {
        /// <summary>
        /// Requests here give up after 20 seconds, leaving the exception's message in error;
        /// Unity's WWW sets no timeout of its own.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        private readonly Task request;
        private string failure;
        private byte[] body = new byte[0];

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            request = Send(url, form);
        }

        public bool isDone { get { return request.IsCompleted; } }
        /// <summary>Null on success, else the reason.</summary>
        public string error { get { return failure; } }
        public byte[] bytes { get { return body; } }
        public string text { get { return Encoding.UTF8.GetString(body); } }

        private async Task Send(string url, WWWForm form)
        {
            try
            {
                string server = Environment.GetEnvironmentVariable("WWW_SERVER");
                Uri uri = new Uri(url);
                if (!string.IsNullOrEmpty(server))
                    uri = new Uri(new Uri(server), uri.PathAndQuery);
                HttpResponseMessage response = form == null
                    ? await client.GetAsync(uri)
                    : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields));
                body = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode)
                    failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }
    }
}

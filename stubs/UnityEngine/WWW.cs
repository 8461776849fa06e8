// Stands in for the Unity engine: a form posted over HTTP, for real, before the constructor returns.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine {
    public class WWWForm {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class WWW {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>
        /// Null when the server took the form; else what went wrong.
        /// </summary>
        public string error;

        public WWW(string url, WWWForm form) {
            try {
                HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) {
                    error = (int) response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception exception) {
                error = exception.GetBaseException().Message;
            }
        }
    }
}

// Stand-in for Unity's WWW: a real HTTP GET through HttpClient (honours http_proxy); a coroutine yielding it resumes once it is done.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        string body, failure;

        public string url { get; }
        public bool isDone => task.IsCompleted;
        public string text { get { WaitDone(); return body ?? ""; } }
        public string error { get { WaitDone(); return failure; } }

        public WWW(string url)
        {
            this.url = url;
            task = Fetch();
        }

        async Task Fetch()
        {
            try
            {
                using var response = await client.GetAsync(url).ConfigureAwait(false);
                body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception ex) { failure = ex.Message; }
        }

        // Simulated frames run faster than the network, so a waiting coroutine blocks here until the answer is in.
        internal void WaitDone() => task.Wait();
    }
}

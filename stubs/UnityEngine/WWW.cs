// A stand-in for Unity's WWW and WaitForSeconds. WWW makes a real HTTP GET through HttpClient.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<string> request;
        byte[] bytes = new byte[0];

        public WWW(string url)
        {
            request = Get(url);
        }

        /// <summary>Null on a 2xx answer, else the status or the failure's message.</summary>
        async Task<string> Get(string url)
        {
            try
            {
                HttpResponseMessage response = await client.GetAsync(url);
                if (!response.IsSuccessStatusCode)
                    return (int)response.StatusCode + " " + response.ReasonPhrase;
                bytes = await response.Content.ReadAsByteArrayAsync();
                return null;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        public bool isDone { get { return request.IsCompleted; } }

        public string error { get { return request.Result; } }

        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }

        public Texture2D texture
        {
            get
            {
                Texture2D texture = new Texture2D(8, 8);
                texture.LoadImage(bytes);
                return texture;
            }
        }
    }
}

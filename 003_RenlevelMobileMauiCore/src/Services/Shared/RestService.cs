using System.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.QueryStringParameterObject;

namespace Renlevel.Mobile.MauiCore.Services.Shared
{
    /// <summary>
    /// HTTP helper over one shared HttpClient built on the registered handler. GET parameters go in
    /// the query string; bodies and results are JSON with Newtonsoft's default settings, the same
    /// settings the First Data signature is computed with. A non-success status throws an
    /// HttpRequestException carrying the server's message.
    /// </summary>
    public class RestService : IRestService
    {
        private readonly HttpClient _client;

        public RestService(HttpClientHandler handler)
        {
            _client = new HttpClient(handler, false);
        }

        public async Task<List<T>> LoadDataAsync<T>(string url, object parameters = null)
        {
            return await GetAsync<List<T>>(url, parameters);
        }

        public async Task<T> GetAsync<T>(string url, object parameters = null, bool processChildrenParameters = false) where T : new()
        {
            var response = await _client.GetAsync(url + QueryStringParameters.ToQueryString(parameters, processChildrenParameters));
            return await ReadAsync<T>(response);
        }

        /// <summary>
        /// Returns the raw bytes of the answer, for files and images.
        /// </summary>
        public async Task<byte[]> GetAsync(string url, object parameters = null)
        {
            var response = await _client.GetAsync(url + QueryStringParameters.ToQueryString(parameters));
            await EnsureSuccessAsync(response);
            return await response.Content.ReadAsByteArrayAsync();
        }

        /// <summary>
        /// Each property of headers becomes a request header, added as written (Authorization
        /// carries a raw signature, not a scheme and value).
        /// </summary>
        public async Task<T> PostAsync<T>(string url, object data, object headers = null) where T : new()
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = ToContent(data) };
            if (headers != null)
            {
                foreach (var property in headers.GetType().GetProperties())
                {
                    request.Headers.TryAddWithoutValidation(property.Name, property.GetValue(headers)?.ToString());
                }
            }
            return await ReadAsync<T>(await _client.SendAsync(request));
        }

        public async Task PostAsync(string url, object data)
        {
            await EnsureSuccessAsync(await _client.PostAsync(url, ToContent(data)));
        }

        public async Task<T> PostAsyncWithNewClient<T>(string url, object data) where T : new()
        {
            using var client = new HttpClient();
            return await ReadAsync<T>(await client.PostAsync(url, ToContent(data)));
        }

        private static HttpContent ToContent(object data)
        {
            return data == null ? null : new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
        }

        private static async Task<T> ReadAsync<T>(HttpResponseMessage response)
        {
            await EnsureSuccessAsync(response);
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// The message is the server's "Message" field when the answer is a JSON object with one,
        /// else the answer's text, else the status text.
        /// </summary>
        private static async Task EnsureSuccessAsync(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
                return;
            var text = await response.Content.ReadAsStringAsync();
            string message = text;
            try
            {
                message = (JToken.Parse(text) as JObject)?.GetValue("Message", StringComparison.OrdinalIgnoreCase)?.ToString() ?? text;
            }
            catch (JsonReaderException) { }
            throw new HttpRequestException(string.IsNullOrWhiteSpace(message) ? response.ReasonPhrase : message, null, response.StatusCode);
        }
    }
}

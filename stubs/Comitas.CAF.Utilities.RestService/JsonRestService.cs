// Stand-in for Comitas.CAF.Utilities.RestService (not served here): JSON over HTTP for a base address.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Comitas.CAF.Utilities.RestService
{
    /// <summary>Thrown when the server answers with a status outside 2xx.</summary>
    public class HttpResponseException(HttpStatusCode statusCode, string content)
        : Exception($"The request failed with status {(int)statusCode} ({statusCode}): {content}")
    {
        public HttpStatusCode StatusCode { get; } = statusCode;
        public string Content { get; } = content;
    }

    public class JsonRestService
    {
        private readonly HttpClient httpClient;
        private readonly JsonSerializerSettings serializerSettings;

        public JsonRestService(string baseAddress, JsonSerializerSettings serializerSettings)
        {
            this.serializerSettings = serializerSettings;
            httpClient = new HttpClient { BaseAddress = new Uri(baseAddress) };
        }

        /// <summary>Posts the body as JSON and reads the answer as JSON into T.</summary>
        protected async Task<T> PostAsync<T>(string url, object body)
        {
            var json = JsonConvert.SerializeObject(body, serializerSettings);
            using var response = await httpClient.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"));
            var content = await response.Content.ReadAsStringAsync();

            if (!response.IsSuccessStatusCode)
                throw new HttpResponseException(response.StatusCode, content);

            return JsonConvert.DeserializeObject<T>(content, serializerSettings);
        }
    }
}

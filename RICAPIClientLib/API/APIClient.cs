using RICAPIClientLib.Models;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace RICAPIClientLib.API
{
    /// <summary>
    /// The part both web service clients share: one method call as POST {BaseURL}/{methodName} with its
    /// arguments as one JSON object and the two credentials as basic authentication.
    /// </summary>
    public abstract class APIClient
    {
        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);

        private readonly string credentials;

        public string BaseURL { get; set; }

        protected APIClient(string userName, string password)
        {
            credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password));
        }

        /// <summary>
        /// Calls the service and returns its answer; a call that can't be made is answered not ok with the
        /// reason, so the caller always gets a result.
        /// </summary>
        /// <param name="methodName">name of the service method</param>
        /// <param name="arguments">the method's arguments, named as its parameters</param>
        /// <param name="uploadFileName">a local file whose bytes go along as content, or null</param>
        protected APIResponse Call(string methodName, object arguments, string uploadFileName = null)
        {
            try
            {
                JsonObject body = JsonSerializer.SerializeToNode(arguments, jsonOptions).AsObject();
                if (uploadFileName != null)
                    body["content"] = Convert.ToBase64String(File.ReadAllBytes(uploadFileName));

                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", credentials);
                    HttpResponseMessage message = client.PostAsJsonAsync(BaseURL + "/" + methodName, body, jsonOptions).GetAwaiter().GetResult();
                    APIResponse response = message.Content.ReadFromJsonAsync<APIResponse>(jsonOptions).GetAwaiter().GetResult();

                    // A listing is handed on item by item, so that each record is written on a line of its own.
                    if (response.Data is JsonElement data && data.ValueKind == JsonValueKind.Array)
                        response.Data = data.EnumerateArray();
                    return response;
                }
            }
            catch (Exception e)
            {
                return new APIResponse { IsOK = false, ErrorMessage = e.Message };
            }
        }
    }
}

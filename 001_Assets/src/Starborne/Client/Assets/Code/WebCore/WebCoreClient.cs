/*
 * Wraps Unity's WWW to call a JSON web API: a model object is flattened to string key/value pairs,
 * sent as a form body or query string with an optional bearer token, and the returned coroutine
 * waits for the download. When it finishes, the body is deserialized into the requested type and
 * any error text is turned into a list of messages. Both are handed to the caller's callback as
 * one response. The token is shared state, applied to every request built after UpdateAccessToken
 * is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Starborne.WebCore.Common.ResponseModels;
using UnityEngine;

namespace Starborne.Client.Assets.Code.WebCore
{
    public class WebCoreClient
    {
        public readonly string ApiUrl;
        /// <summary>
        /// Null until UpdateAccessToken sets it; while null, requests go out with no Authorization
        /// header.
        /// </summary>
        protected string AccessToken;

        public WebCoreClient(string url)
        {
            ApiUrl = url;
        }

        /// <summary>
        /// The request starts when WWW is created here, but the callback only fires if the returned
        /// enumerator is run as a coroutine.
        /// </summary>
        public IEnumerator PostToApi<T>(string path, object model, Action<WebCoreResponse<T>> onComplete)
        {
            var www = DoPostRequest(CreateUrl(path), CreateHeaders(), CreateParameterDictionary(model));
            return Resolve(www, onComplete);
        }

        /// <summary>
        /// The response is discarded, so onComplete runs on failure as well as success.
        /// </summary>
        public IEnumerator PostToApi(string path, object model, Action onComplete)
        {
            return PostToApi<EmptyResponseModel>(path, model, response => onComplete());
        }

        public IEnumerator GetFromApi<T>(string path, object model, Action<WebCoreResponse<T>> onComplete)
        {
            // GET sends the flattened model in the query string instead of a body.
            var www = DoGetRequest(CreateUrl(path, CreateParameterDictionary(model)), CreateHeaders());
            return Resolve(www, onComplete);
        }

        private string CreateUrl(string path, Dictionary<string, string> urlParameters = null)
        {
            var url = $"{ApiUrl}{path}";
            if (urlParameters != null && urlParameters.Any())
            {
                var stringifiedUrlParameters = urlParameters.Select(kvp => $"{kvp.Key}={kvp.Value}").ToArray();
                url = $"{url}?{string.Join("&", stringifiedUrlParameters)}";
            }
            return url;
        }

        /// <summary>
        /// Round-trips the model through JSON to get its property values as strings; arrays become
        /// indexed keys, so {Ids:[3,5]} yields Ids[0]=3 and Ids[1]=5.
        /// </summary>
        private static Dictionary<string, string> CreateParameterDictionary(object model)
        {
            if (model == null)
                return new Dictionary<string, string>();

            var json = JsonConvert.SerializeObject(model);
            // Leaving dates unparsed keeps them in the exact text the serializer wrote, rather
            // than converting them to DateTime and back.
            var tokens = JsonConvert.DeserializeObject<Dictionary<string, JToken>>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            var dictionary = new Dictionary<string, string>();
            foreach (var kvp in tokens)
            {
                var array = kvp.Value as JArray;
                if (array == null)
                {
                    dictionary[kvp.Key] = kvp.Value?.ToObject<string>();
                    continue;
                }
                for (var i = 0; i < array.Count; i++)
                    dictionary[$"{kvp.Key}[{i}]"] = array[i].ToObject<string>();
            }
            return dictionary;
        }

        private Dictionary<string, string> CreateHeaders()
        {
            var headers = new Dictionary<string, string>
            {
                { "Content-Type", "application/x-www-form-urlencoded; charset=UTF-8" }
            };

            if (AccessToken != null)
                headers.Add("Authorization", $"Bearer {AccessToken}");

            return headers;
        }

        private static WWW DoPostRequest(string url, Dictionary<string, string> headerDictionary, Dictionary<string, string> parameterDictionary)
        {
            var form = new WWWForm();
            foreach (var key in parameterDictionary.Keys)
            {
                form.AddField(key, parameterDictionary[key]);
            }

            // With no fields, a one-byte body is sent so WWW still issues a POST; a null body
            // would make it a GET.
            var data = parameterDictionary.Any() ? form.data : new byte[1];
            return new WWW(url, data, headerDictionary);
        }

        private static WWW DoGetRequest(string url, Dictionary<string, string> headerDictionary)
        {
            return new WWW(url, null, headerDictionary);
        }

        private static IEnumerator Resolve<T>(WWW www, Action<WebCoreResponse<T>> onComplete)
        {
            // Suspends the coroutine until the download finishes.
            yield return www;

            if (www.isDone)
            {
                // Both parts are always filled: content is default(T) on error, and Errors is
                // empty on success.
                var response = new WebCoreResponse<T>
                {
                    Content = CreateResponseModel<T>(www),
                    Errors = CreateFailureModel(www)
                };

                if (onComplete != null)
                    onComplete(response);
            }
        }

        private static T CreateResponseModel<T>(WWW www)
        {
            var hasError = !string.IsNullOrEmpty(www.error);
            if (hasError)
                return default(T);

            var rawText = Encoding.UTF8.GetString(www.bytes);
            
            // fixes problem with SMUD not being able to find correct dll when deserializing json object
            rawText = rawText.Replace(", Starborne.Global.Api", ", Starborne.Client.Libraries");
            
            var result = JsonConvert.DeserializeObject<T>(rawText, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All
            });
            
            return result;
        }

        /// <summary>
        /// Checks run in order: no error gives an empty array; an empty body gives just the
        /// transport error; a body mentioning ModelState gives its Message followed by every field
        /// message; otherwise the body is read as a flat string map and its values returned,
        /// falling back to the transport error if it is null or not such JSON.
        /// </summary>
        private static string[] CreateFailureModel(WWW www)
        {
            var hasNoError = string.IsNullOrEmpty(www.error);
            if (hasNoError)
                return new string[] { };

            var message = www.error;
            var text = Encoding.UTF8.GetString(www.bytes);

            Debug.LogError(text);

            var returnNoErrorDescription = string.IsNullOrEmpty(text);
            if (returnNoErrorDescription)
                return new[] { message };

            var hasModelStateErrors = text.Contains("ModelState");
            if (hasModelStateErrors)
            {
                var errorStringClassExample = new { Message = string.Empty, ModelState = new Dictionary<string, string[]>() };
                var modelStateError = JsonConvert.DeserializeAnonymousType(text, errorStringClassExample);

                var output = new List<string> { modelStateError.Message };
                foreach (var key in modelStateError.ModelState.Keys)
                {
                    output.AddRange(modelStateError.ModelState[key]);
                }

                return output.ToArray();
            }

            try
            {
                var errorDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(text);
                if (errorDictionary == null)
                    return new[] { message };
                var modelErrors = errorDictionary.Select(x => x.Value).ToArray();
                return modelErrors;
            }
            catch (JsonException)
            {
                return new[] { message };
            }
        }

        public void UpdateAccessToken(string accessToken)
        {
            AccessToken = accessToken;
        }
    }
}

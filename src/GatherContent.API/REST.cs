using GatherContent.API.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Telerik.Sitefinity.Abstractions;
using System.Threading.Tasks;

namespace GatherContent.API
{
    /// <summary>
    /// Client for the GatherContent API. Each call creates its own HttpClient and expects the
    /// response payload under a "data" key.
    /// </summary>
    public class REST
    {
        public string username { get; set; }
        public string apikey { get; set; }
        public string cacheKey { get; set; }
        /// <summary>
        /// Per-instance response store with no expiry, keyed by cacheKey and the full request URI.
        /// It lives as long as this object.
        /// </summary>
        private Dictionary<string, string> _cachedRequests = new Dictionary<string, string>();


        /// <summary>
        /// Read from Sitefinity configuration each time a REST is created, before the constructor
        /// body runs. Relative paths such as "me" resolve against this value, so it needs a
        /// trailing '/' to keep its own path: a base of /api/ plus "me" gives /api/me, while /api
        /// plus "me" gives /me.
        /// </summary>
        private readonly string url = Telerik.Sitefinity.Configuration.Config.Get<GatherContentConnector.Configuration.GatherContentConfig>().GatherContentUrl;

        public REST(string _username, string _api_key, string cacheKey = "")
        {
            this.username = _username;
            this.apikey = _api_key;
            this.cacheKey = cacheKey;
        }

        /// <summary>
        /// Appends URL-encoded parameters to requestUri, joining with '&amp;' when it already has a
        /// query. Example: "projects?account_id=5" with page=2 gives
        /// "projects?account_id=5&amp;page=2"; "me" with no parameters stays "me".
        /// </summary>
        protected string FormatQueryString(string requestUri, IEnumerable<KeyValuePair<string, string>> parameters = null)
        {
            try
            {
                string queryString;

                // Null parameters become an empty set, so the encoded string is empty and nothing
                // is appended.
                using (var content = new FormUrlEncodedContent(parameters ?? new HashSet<KeyValuePair<string, string>>()))
                {
                    // Blocking on Result here only waits on in-memory content, not on the network.
                    queryString = content.ReadAsStringAsync().Result;
                }

                // Construct the final URL structure for the endpoint
                requestUri += requestUri.IndexOf('?') == -1
                            ? string.IsNullOrEmpty(queryString) ? "" : "?" + queryString // If none, but there are params, add what we need. Otherwise, don't add anything.
                            : string.IsNullOrEmpty(queryString) ? "" : "&" + queryString; // We have some already, so add the rest if there are any or don't add anything.

                return requestUri;
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown with its original stack.
                Log.Write(ex, ConfigurationPolicy.ErrorLog);
                throw;
            }

        }

        /// <summary>
        /// Posts value as JSON and returns the raw response body. Posts are never cached.
        /// </summary>
        protected async Task<string> PostAsJsonAsync(string requestUri, object value, IEnumerable<KeyValuePair<string, string>> parameters = null)
        {
            try
            {
                requestUri = FormatQueryString(requestUri, parameters);

                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(url);
                    client.DefaultRequestHeaders.Accept.Clear();
                    // Pins the API's v0.5 vendor media type. The parsing below assumes that
                    // response shape.
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/vnd.gathercontent.v0.5+json"));
                    // Basic credentials are "username:apikey" encoded as ASCII, so any non-ASCII
                    // character is sent as '?'.
                    client.DefaultRequestHeaders.Authorization =
                        new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("{0}:{1}", username, apikey))));

                    var response = await client.PostAsJsonAsync<object>(requestUri, value).ConfigureAwait(false);

                    // A non-2xx status throws HttpRequestException, which reaches the caller
                    // unchanged through the rethrow below.
                    response.EnsureSuccessStatusCode();

                    return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex, ConfigurationPolicy.ErrorLog);

                if (ex is WebException)
                {
                    WebResponse response = ((WebException)ex).Response;
                    Byte[] bytes = null;
                    Stream responseStream = response.GetResponseStream();
                    responseStream.Read(bytes, 0, (int)responseStream.Length);
                }

                // Rethrowing keeps the original exception type and stack for callers.
                throw;
            }
        }

        /// <summary>
        /// Fetches requestUri plus parameters and returns the raw body. Every successful response
        /// is stored, but it is served from the store only when canUseCache is true and cacheKey is
        /// not empty.
        /// </summary>
        protected async Task<string> GetAsync(string requestUri, IEnumerable<KeyValuePair<string, string>> parameters = null, bool canUseCache = false)
        {
            try
            {
                requestUri = FormatQueryString(requestUri, parameters);

                // Example: cacheKey "abc" and "items/7" give the key "abc-items/7".
                var key = string.Format("{0}-{1}", cacheKey, requestUri);
                // Both conditions must hold, so an instance built without a cacheKey always goes
                // to the network.
                if (!string.IsNullOrEmpty(this.cacheKey) && (canUseCache && _cachedRequests.ContainsKey(key)))
                {
                    return _cachedRequests[key];
                }

                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(url);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/vnd.gathercontent.v0.5+json"));
                    client.DefaultRequestHeaders.Authorization =
                   new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("{0}:{1}", username, apikey))));

                    var response = await client.GetAsync(requestUri).ConfigureAwait(false);

                    response.EnsureSuccessStatusCode();

                    var payLoad = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    // The response is stored even when the cache was bypassed, so a fresh fetch
                    // replaces any older entry for the same key.
                    if (_cachedRequests.ContainsKey(key))
                    {
                        _cachedRequests[key] = payLoad;
                    }
                    else
                    {
                        _cachedRequests.Add(key, payLoad);
                    }

                    return payLoad;
                }

            }
            catch (Exception ex)
            {
                Log.Write(ex, ConfigurationPolicy.ErrorLog);
                // Callers receive a plain Exception carrying only the message. The original
                // exception is logged but not attached as the inner exception.
                throw new Exception(string.Format("There was exception in GetAsync(). The error message was: \"{0}\" ", ex.Message));
            }
        }

        /// <summary>
        /// Get information about the user.
        /// </summary>
        /// <param name="parameters">Optional HTTP parameters</param>
        /// <returns>Information about the user</returns>
        public async Task<User> GetUserAsync(IEnumerable<KeyValuePair<string, string>> parameters = null)
        {
            // No canUseCache argument is passed, so this call always goes to the network.
            var content = await GetAsync("me", parameters).ConfigureAwait(false);
            // The payload sits under "data"; a body without it makes SelectToken return null and
            // ToString throw. The same holds for every call below.
            return JsonConvert.DeserializeObject<User>(JObject.Parse(content).SelectToken("data").ToString());
        }

        /// <summary>
        /// Get all the accounts corresponding to the API key. 
        /// When logged in as a user, all the accounts that person has access to will be returned.
        /// </summary>
        /// <param name="parameters">Optional HTTP parameters</param>
        /// <returns>Array of accounts available for that API Key</returns>
        public async Task<Account[]> GetAccountsAsync(IEnumerable<KeyValuePair<string, string>> parameters = null, bool canUseCache = false)
        {
            var content = await GetAsync("accounts", parameters, canUseCache).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<Account[]>(JObject.Parse(content).SelectToken("data").ToString());
        }

        /// <summary>
        /// Get all the projects for an account.
        /// </summary>
        /// <param name="account_id">The GatherContent ID of the account you are requesting.</param>
        /// <param name="parameters">Optional HTTP parameters</param>
        /// <returns>An array of project objects.</returns>
        public async Task<Project[]> GetProjectsAsync(int account_id, IEnumerable<KeyValuePair<string, string>> parameters = null)
        {
            // account_id is already in the query string, so any extra parameters are joined with
            // '&'.
            var content = await GetAsync(string.Format("projects?account_id={0}", account_id), parameters).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<Project[]>(JObject.Parse(content).SelectToken("data").ToString());
        }

        /// <summary>
        /// Get a specific project for an account.
        /// </summary>
        /// <param name="project_id">The GatherContent ID of the project you are requesting</param>
        /// <param name="parameters">Optional HTTP parameters</param>
        /// <returns>A project object.</returns>
        public async Task<Project> GetProjectByIdAsync(int project_id, IEnumerable<KeyValuePair<string, string>> parameters = null)
        {
            var content = await GetAsync(string.Format("projects/{0}", project_id), parameters).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<Project>(JObject.Parse(content).SelectToken("data").ToString());
        }

        /// <summary>
        /// Create a project for an account.
        /// </summary>
        /// <param name="proj">The JSON data that needs posting</param>
        /// <param name="parameters">Optional HTTP parameters</param>
        /// <returns>A Project object of the project you just created</returns>
        public async Task<Project> PostProjectAsJsonAsync(Project proj, IEnumerable<KeyValuePair<string, string>> parameters = null)
        {
            var content = await PostAsJsonAsync(string.Format("project"), proj, parameters).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<Project>(JObject.Parse(content).SelectToken("data").ToString());
        }

        /// <summary>
        /// Get all the statuses for the project.
        /// </summary>
        /// <param name="project_id">The GatherContent ID of the project you are requesting</param>
        /// <param name="parameters">Optional HTTP parameters</param>
        /// <returns>An array of status objects</returns>
        public async Task<Status[]> GetProjectStatusesAsync(int project_id, IEnumerable<KeyValuePair<string, string>> parameters = null, bool canUseCache = false)
        {
            var content = await GetAsync(string.Format("projects/{0}/statuses", project_id), parameters, canUseCache).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<Status[]>(JObject.Parse(content).SelectToken("data").ToString());
        }

        /// <summary>
        /// Get a single status object.
        /// </summary>
        /// <param name="project_id">The GatherContent ID of the project you are requesting.</param>
        /// <param name="status_id">The GatherContent ID of the status you are requesting.</param>
        /// <param name="parameters">Optional HTTP parameters</param>
        /// <returns>A status object</returns>
        public async Task<Status> GetProjectStatusesByIdAsync(int project_id, int status_id, IEnumerable<KeyValuePair<string, string>> parameters = null)
        {
            var content = await GetAsync(string.Format("projects/{0}/statuses/{1}", project_id, status_id), parameters).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<Status>(JObject.Parse(content).SelectToken("data").ToString());
        }

        /// <summary>
        /// Get all the items for the project.
        /// </summary>
        /// <param name="project_id">The GatherContent ID of the project you are requesting</param>
        /// <param name="parameters">Optional HTTP parameters</param>
        /// <returns>An array of item objects</returns>
        public async Task<Item[]> GetItemsAsync(int project_id, IEnumerable<KeyValuePair<string, string>> parameters = null, bool canUseCache = false)
        {
            var content = await GetAsync(string.Format("items?project_id={0}", project_id), parameters, canUseCache).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<Item[]>(JObject.Parse(content).SelectToken("data").ToString());
        }

        /// <summary>
        /// Get a single item object.
        /// </summary>
        /// <param name="item_id">The GatherContent ID of the item you are requesting.</param>
        /// <param name="loadFiles">If true, the item's files are loaded as well</param>
        /// <param name="parameters">Optional HTTP parameters</param>
        /// <returns>An item object</returns>
        public async Task<Item> GetItemByIdAsync(int item_id, bool loadFiles = false, IEnumerable<KeyValuePair<string, string>> parameters = null, bool canUseCache = false)
        {
            var content = await GetAsync(string.Format("items/{0}", item_id), parameters, canUseCache).ConfigureAwait(false);
            // Files is marked JsonIgnore, so it stays null unless loadFiles fetches it below.
            var item = JsonConvert.DeserializeObject<Item>(JObject.Parse(content).SelectToken("data").ToString());

            if (loadFiles)
            {
                // This second request reuses the same parameters and cache flag as the item
                // request.
                var filesContent = await GetAsync(string.Format("items/{0}/files", item_id), parameters, canUseCache).ConfigureAwait(false);
                item.Files = JsonConvert.DeserializeObject<GatherContent.API.Models.File[]>(JObject.Parse(filesContent).SelectToken("data").ToString());
            }

            return item;
        }

        /// <summary>
        /// Get an item's files.
        /// </summary>
        /// <param name="item_id">The GatherContent ID of the item you are requesting.</param>
        /// <param name="parameters">Optional HTTP parameters</param>
        /// <returns>An array of file objects.</returns>
        public async Task<GatherContent.API.Models.File[]> GetItemFilesByIdAsync(int item_id, IEnumerable<KeyValuePair<string, string>> parameters = null, bool canUseCache = false)
        {

            var content = await GetAsync(string.Format("items/{0}/files", item_id), parameters, canUseCache).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<GatherContent.API.Models.File[]>(JObject.Parse(content).SelectToken("data").ToString());
        }

        /// <summary>
        /// Create a new item
        /// </summary>
        /// <param name="item">The item you are creating.</param>
        /// <param name="parameters">Optional HTTP parameters</param>
        public async Task PostItemAsJsonAsync(Item item, IEnumerable<KeyValuePair<string, string>> parameters = null)
        {
            // The response body is discarded.
            await PostAsJsonAsync(string.Format("items"), item, parameters);
        }

        /// <summary>
        /// Change item's status
        /// </summary>
        /// <param name="itemId">The GatherContent ID of the item you are requesting.</param>
        /// <param name="statusId">The GatherContent ID of the status you are requesting.</param>
        /// <param name="parameters">Optional HTTP parameters</param>
        public async Task ChangeItemStatusAsync(int itemId, int statusId, IEnumerable<KeyValuePair<string, string>> parameters = null)
        {
            // For statusId 42 this serializes as {"status_id": 42}.
            var post = new { status_id = statusId };
            await PostAsJsonAsync(string.Format("items/{0}/choose_status", itemId), post, parameters).ConfigureAwait(false);
        }

        /// <summary>
        /// Save an item's configuration
        /// </summary>
        /// <param name="item">The item you are saving</param>
        /// <param name="parameters">Optional HTTP parameters</param>
        public async Task PostItemConfigAsync(Item item, IEnumerable<KeyValuePair<string, string>> parameters = null)
        {
            // Config is sent as the base64 of its JSON rather than as nested JSON. Example: an
            // empty array serializes to "[]" and is sent as "W10="; a null Config is sent as the
            // base64 of "null".
            string itemConfig = Newtonsoft.Json.JsonConvert.SerializeObject(item.Config);
            string newConfig = GetBase64Representation(itemConfig);
            await PostAsJsonAsync(string.Format("items/{0}/save", item.Id), new { config = newConfig }, parameters).ConfigureAwait(false);
        }

        /// <summary>
        /// Get all the templates for the project.
        /// </summary>
        /// <param name="project_id">The GatherContent ID of the project you are requesting</param>
        /// <param name="parameters">Optional HTTP parameters</param>
        /// <returns>An array of template objects.</returns>
        public async Task<Template[]> GetTemplatesAsync(int project_id, IEnumerable<KeyValuePair<string, string>> parameters = null, bool canUseCache = false)
        {
            var content = await GetAsync(string.Format("templates?project_id={0}", project_id), parameters, canUseCache).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<Template[]>(JObject.Parse(content).SelectToken("data").ToString());
        }

        /// <summary>
        /// Get a single template object.
        /// </summary>
        /// <param name="template_id">The GatherContent ID of the template you are requesting.</param>
        /// <param name="parameters">Optional HTTP parameters</param>
        /// <returns>A template object</returns>
        public async Task<Template> GetTemplateByIdAsync(int template_id, IEnumerable<KeyValuePair<string, string>> parameters = null, bool canUseCache = false)
        {
            var content = await GetAsync(string.Format("templates/{0}", template_id), parameters, canUseCache).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<Template>(JObject.Parse(content).SelectToken("data").ToString());
        }

        /// <summary>
        /// Converts c# string to base64 string
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns>string</returns>
        private string GetBase64Representation(string inputString)
        {
            // Uses UTF-8, unlike the ASCII auth header, so non-ASCII text in the config keeps its
            // bytes.
            var bytes = Encoding.UTF8.GetBytes(inputString);
            return Convert.ToBase64String(bytes);
        }

    }
}

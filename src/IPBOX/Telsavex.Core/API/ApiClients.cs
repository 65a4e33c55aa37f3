/*
 * Calls the API server with JSON. ApiClient.Send builds the URL from the configured base address,
 * adds the saved access token as a Bearer header, sends the request and deserializes the response
 * into the requested type. AuthClient logs in and saves the returned tokens. Because Send reads
 * the token from settings on every request, later calls use the new one. ServiceClient and
 * NoticeClient wrap the list and detail endpoints; each client owns its own HttpClient, released
 * by Dispose.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Telsavex.Core.Security;

namespace Telsavex.Core.API
{
    /// <summary>
    /// IPBOX API 서버 호출: 저장된 AccessToken을 Bearer로 보내고 JSON 응답을 읽습니다.
    /// </summary>
    public abstract class ApiClient : IDisposable
    {
        private readonly HttpClient _http = new HttpClient();

        protected async Task<T> Send<T>(HttpMethod method, string path, object? body = null)
        {
            // TrimEnd keeps the join to one slash: a base ending in "/" plus a path starting with
            // "/" would otherwise give two.
            using var request = new HttpRequestMessage(method, SecureSettings.Options.ApiUrl.TrimEnd('/') + path);
            // Settings are loaded on every call, so a token saved by Login is used by the next
            // request with no client recreated.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", SecureSettings.Load().AccessToken);
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

            using var response = await _http.SendAsync(request);
            // A 401 becomes UnauthorizedAccessException so callers such as Login can tell bad
            // credentials from other failures. Any other non-success status throws
            // HttpRequestException from EnsureSuccessStatusCode.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
                throw new UnauthorizedAccessException($"{method} {path}: 401 Unauthorized");
            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync())!;
        }

        public void Dispose()
        {
            _http.Dispose();
        }
    }

    public class AuthClient : ApiClient
    {
        /// <summary>
        /// 로그인 후 토큰을 저장합니다. 아이디/비밀번호가 틀리면 UnauthorizedAccessException.
        /// </summary>
        public async Task Login(string userId, string password)
        {
            // The anonymous object serializes to a JSON body with the property names userId and
            // password, taken from the parameter names.
            var login = await Send<ApiModels.LoginResponse>(HttpMethod.Post, "/api/auth/login", new { userId, password });

            SecureSettings.Update(s =>
            {
                s.AccessToken = login.AccessToken;
                s.RefreshToken = login.RefreshToken;
                s.MemberType = login.MemberType;
            });
        }
    }

    public class ServiceClient : ApiClient
    {
        public Task<ApiModels.ListRoot<ApiModels.ServiceItem>> FetchServices(int page, int pageSize)
        {
            return Send<ApiModels.ListRoot<ApiModels.ServiceItem>>(HttpMethod.Get, $"/api/services?page={page}&pageSize={pageSize}");
        }

        public Task<ApiModels.ServiceDetailRoot> FetchServiceDetail(string subId)
        {
            // EscapeDataString keeps an id that contains characters such as / or ? inside a single
            // path segment.
            return Send<ApiModels.ServiceDetailRoot>(HttpMethod.Get, "/api/services/" + Uri.EscapeDataString(subId));
        }
    }

    public class NoticeClient : ApiClient
    {
        public Task<ApiModels.ListRoot<ApiModels.NoticeItem>> FetchNotices(int page, int pageSize)
        {
            return Send<ApiModels.ListRoot<ApiModels.NoticeItem>>(HttpMethod.Get, $"/api/notices?page={page}&pageSize={pageSize}");
        }

        public Task<ApiModels.NoticeDetailRoot> FetchNoticeDetail(int no)
        {
            return Send<ApiModels.NoticeDetailRoot>(HttpMethod.Get, "/api/notices/" + no);
        }
    }
}

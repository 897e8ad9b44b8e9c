using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model;
using System;
using System.Linq;
using System.Collections.Generic;
using RestSharp;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.General.Entity;
using Newtonsoft.Json;
using System.Net;
using System.Threading.Tasks;

namespace RenlaTo.Platform.SDK.Api.General
{
    /// <summary>
    /// Handles sign-in, token refresh and service lookup. Several methods overwrite
    /// Configuration.BasePath or AccessToken, and later calls on the same instance keep those
    /// values.
    /// </summary>
    public class AuthApi : BaseApi
    {
        public AuthApi(String basePath, String accessToken, bool verifySSLCertificate, Cookie sessionCookieParam)
            : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam) { }

        /// <summary>
        /// Ping to test if server is online
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"></param>
        /// <returns>ApiResponse of string</returns>
        public async Task<ApiResponse<string>> Ping(string apiVersion)
        {
            // verify the required parameter 'apiVersion' is set
            if (apiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AuthApi->Ping");

            // Parameters are kept on the instance and cleared first, so nothing from an earlier
            // call is sent again.
            ClearParams();
            if (apiVersion != null) PathParams.Add("apiVersion", Configuration.ApiClient.ParameterToString(apiVersion)); // path parameter

            // The version replaces {apiVersion}, so "1" gives "/api/v1/Auth/Ping".
            var path = "/api/v{apiVersion}/Auth/Ping";

            RestResponse resp = await MakeRequest(Method.Get, "Ping", path, null, null, null, null, null, null);
            // Headers are copied into a dictionary keyed by name. A name that appears twice gives
            // one entry, its values joined by commas.
            return new ApiResponse<string>((int)resp.StatusCode,
                resp.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                resp.Content);
        }

        /// <summary>
        /// Refresh and return a token with the current Enterprise Authentication Server
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"></param>
        /// <param name="body">Model with the token and refresh token</param>
        /// <returns>ApiResponse of RefreshModel</returns>
        public async Task<ApiResponse<RefreshModel>> RefreshEnterpriseToken(string apiVersion, RefreshModel body = null)
        {
            // verify the required parameter 'apiVersion' is set
            if (apiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AuthApi->RefreshEnterpriseToken");

            ClearParams();
            if (apiVersion != null) PathParams.Add("apiVersion", Configuration.ApiClient.ParameterToString(apiVersion)); // path parameter
            AddBody(body);

            var path = "/api/v{apiVersion}/Auth/Refresh";

            RestResponse resp = await MakeRequest(Method.Post, "EnterpriseRefreshToken", path, null, null, null, null, null, null);
            // The reply is read as a loose dictionary, not a typed model.
            Dictionary<String, object> response = JsonConvert.DeserializeObject<Dictionary<String, object>>(resp.Content);
            // The caller's model is updated in place and returned, so it holds the new tokens
            // afterwards; without one, a new model holds them. Both keys must be in the reply: a
            // missing key throws, and ?. only covers a null value.
            body ??= new RefreshModel();
            body.Token = response["jwt"]?.ToString();
            body.RefreshToken = response["refreshToken"]?.ToString();

            return new ApiResponse<RefreshModel>((int)resp.StatusCode,
                resp.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                body);
        }

        /// <summary>
        /// Refresh and return a token with the current Cloud Authentication Server
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="loginUrl">Base URL of the authentication server</param>
        /// <param name="refreshToken">Refresh token to exchange</param>
        /// <returns>ApiResponse of RefreshModel</returns>
        public async Task<ApiResponse<RefreshModel>> RefreshCloudToken(string loginUrl, string refreshToken)
        {
            // Later calls through this Configuration also go to loginUrl until BasePath is set
            // again.
            Configuration.BasePath = loginUrl;          
            
            ClearParams();
            // The refresh token is sent, escaped, as the last path segment of a GET, not in a body.
            // This path has no leading slash, unlike the enterprise routes.
            var path = "api/v1/Auth/machine/RefreshToken/" + Uri.EscapeDataString(refreshToken);

            RestResponse resp = await MakeRequest(Method.Get, "CloudRefreshToken", path, null, null, null, null, null, null);
            var response = JsonConvert.DeserializeObject<AuthTokenViewModel>(resp.Content);
            // The cloud reply names the token AccessToken. It is mapped to Token so both refresh
            // methods return the same model.
            var cloudModel = new RefreshModel()
            {
                Token = response.AccessToken,
                RefreshToken = response.RefreshToken
            };

            return new ApiResponse<RefreshModel>((int)resp.StatusCode, null, cloudModel);
        }

        /// <summary>
        /// Return the service registrations of the given environment
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="environment">Environment to filter the service registrations by</param>
        /// <returns>ApiResponse of List of ServiceRegistration</returns>
        public async Task<ApiResponse<List<ServiceRegistration>>> GetServiceRegistration(string environment)
        {
            // The host is fixed here whatever basePath the constructor got, unless the setting
            // RENLATO_SERVICE_REGISTRATION_URL (an environment variable) names another, such as a
            // stand-in on this machine. It stays set for later calls on this instance.
            Configuration.BasePath = Environment.GetEnvironmentVariable("RENLATO_SERVICE_REGISTRATION_URL") ?? "https://cloud.example";
            
            ClearParams();
            var path = "api/v1/ServiceRegistration";
            // Single quotes are doubled so the value stays inside the literal: dev's gives
            // environment eq 'dev''s'. A null environment gives environment eq ''.
            var query = "environment eq '" + environment?.Replace("'", "''") + "'";

            RestResponse resp = await MakeRequest(Method.Get, "GetServiceRegistration", path, null, query, null, null, null, null);
            // Only Items is kept. Any paging fields in the reply are dropped.
            var response = JsonConvert.DeserializeObject<PaginatedList<ServiceRegistration>>(resp.Content).Items;

            return new ApiResponse<List<ServiceRegistration>>((int)resp.StatusCode, null, response);
        }

        /// <summary>
        /// Authenticate and return a token with the current Enterprise Authentication Server
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"></param>
        /// <param name="body">IUD Request with info to Login</param>
        /// <returns>ApiResponse of LocalAuthTokenResultViewModel</returns>
        public async Task<ApiResponse<LocalAuthTokenResultViewModel>> GetEnterpriseToken(string apiVersion, Login body = null)
        {
            // verify the required parameter 'apiVersion' is set
            if (apiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AuthApi->GetEnterpriseToken");

            ClearParams();
            if (apiVersion != null) PathParams.Add("apiVersion", Configuration.ApiClient.ParameterToString(apiVersion)); // path parameter
            AddBody(body);

            var path = "/api/v{apiVersion}/Auth/token";

            RestResponse resp = await MakeRequest(Method.Post, "GetEnterpriseToken", path, null, null, null, null, null, null);
            var response = JsonConvert.DeserializeObject<LocalAuthTokenResultViewModel>(resp.Content);

            return new ApiResponse<LocalAuthTokenResultViewModel>((int)resp.StatusCode,
                resp.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                response);
        }

        /// <summary>
        /// Authenticate and return a token with the current Cloud Authentication Server
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="loginUrl">Base URL of the authentication server</param>
        /// <param name="username">User name to log in with</param>
        /// <param name="password">Password to log in with</param>
        /// <returns>ApiResponse of AuthTokenViewModel</returns>
        public async Task<ApiResponse<AuthTokenViewModel>> GetCloudToken(string loginUrl, string username, string password)
        {
            // As in RefreshCloudToken, the base path changes for every later call on this
            // instance.
            Configuration.BasePath = loginUrl;
            // The same Login model as the enterprise sign-in carries the machine credentials.
            Login body = new Login()
            {
                UserName = username,
                Password = password
            };

            ClearParams();
            AddBody(body);
            var path = "api/v1/auth/machine/token";

            RestResponse resp = await MakeRequest(Method.Post, "GetCloudToken", path, null, null, null, null, null, null);
            var response = JsonConvert.DeserializeObject<AuthTokenViewModel>(resp.Content);

            return new ApiResponse<AuthTokenViewModel>((int)resp.StatusCode, null, response);
        }

        /// <summary>
        /// Return ServerInfo, which has the public resources related to the server
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">Model to store auth info</param>
        /// <returns>ApiResponse of ServerInfo</returns>
        public async Task<ApiResponse<ServerInfo>> GetServerInfo(UserInfo userInfo)
        {
            // The token is set before the version check, so it stays on Configuration even when
            // the check throws.
            Configuration.AccessToken = userInfo.Token;
            // verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AuthApi->GetServerInfo");

            ClearParams();
            if (userInfo.ApiVersion != null) PathParams.Add("apiVersion", Configuration.ApiClient.ParameterToString(userInfo.ApiVersion)); // path parameter
            

            // This route is GetUserInfo, but its reply is read as ServerInfo.
            var path = "/api/v{apiVersion}/Auth/GetUserInfo";

            RestResponse resp = await MakeRequest(Method.Get, "GetServerInfo", path, userInfo, null, null, null, null, null);
            var response =  JsonConvert.DeserializeObject<ServerInfo>(resp.Content);

            return new ApiResponse<ServerInfo>((int)resp.StatusCode,
                resp.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                response);
        }
    }
}

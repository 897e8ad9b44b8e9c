using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Credentials;
using RestSharp;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Api.General;

namespace RenlaTo.Platform.SDK.Api.Server
{
    /// <summary>
    /// Client for the credential endpoints. The path, query and body parameters live on this
    /// instance and are rebuilt by each call, so one instance should serve one call at a time.
    /// </summary>
    public class CredentialsApi : BaseApi
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CredentialsApi"/> class
        /// </summary>
        public CredentialsApi(String basePath, string accessToken, bool verifySSLCertificate, Cookie sessionCookieParam)
            : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam)
        {

        }

        /// <summary>
        /// Gets a credential by name.
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Credential</returns>
        public async Task<ApiResponse<Credential>> GetCredentialByName(UserInfo userInfo, string credentialName)
        {
            // verify the required parameter 'credentialName' is set
            if (credentialName == null)
                throw new ApiException(400, "Missing required parameter 'credentialName' when calling CredentialsApi->GetCredentialByName");
            // A missing version is rejected before any request goes out. A null userInfo throws
            // NullReferenceException here instead.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling CredentialsApi->GetCredentialByName");

            ClearParams();
            if (credentialName != null) PathParams.Add("credentialName", Configuration.ApiClient.ParameterToString(credentialName)); // path parameter
            // The agent id comes from userInfo, not from an argument. It is sent only when set, so
            // a caller without an agent id gets the lookup with no agentId filter.
            if (userInfo.AgentId != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "agentId", userInfo.AgentId)); // query parameter

            var path = "/api/v{apiVersion}/Credentials/GetCredentialByName/{credentialName}";
            var response = await MakeRequest(Method.Get, "GetCredentialByName", path, userInfo);
            var _obj = JsonConvert.DeserializeObject<Credential>(response.Content);

            // A repeated header name gives one entry, its values joined by commas. An empty body
            // deserializes to a null credential, while status and headers are still returned.
            return new ApiResponse<Credential>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), _obj);
        }

        /// <summary>
        /// Updates a credential.
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Credential</returns>
        public async Task<ApiResponse<Credential>> Update(UserInfo userInfo, string id, Credential body = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling CredentialsApi->Update");
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling CredentialsApi->Update");

            // The reset comes first so that the id and body added next are the only parameters
            // this request carries.
            ClearParams();
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter
            AddBody(body);

            var path = "/api/v{apiVersion}/Credentials/{id}";
            var response = await MakeRequest(Method.Put, "Update", path, userInfo);
            var _obj = JsonConvert.DeserializeObject<Credential>(response.Content);

            return new ApiResponse<Credential>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), _obj);
        }

        /// <summary>
        /// Gets the passwords of a credential.
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>GetCredentialPasswordViewModel</returns>
        public async Task<ApiResponse<GetCredentialPasswordViewModel>> GetPasswords(UserInfo userInfo, string id)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling CredentialsApi->GetPasswords");

            ClearParams();
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter

            var path = "/api/v{apiVersion}/Credentials/Password/{id}";
            var response = await MakeRequest(Method.Get, "GetPasswords", path, userInfo);
            var _obj = JsonConvert.DeserializeObject<GetCredentialPasswordViewModel>(response.Content);

            return new ApiResponse<GetCredentialPasswordViewModel>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), _obj);
        }

        /// <summary>
        /// Gets a credential by id.
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Credential</returns>
        public async Task<ApiResponse<Credential>> GetById(UserInfo userInfo, string id)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling CredentialsApi->GetById");
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling CredentialsApi->GetById");

            // The app id is prefixed with "global," and written back to the caller's userInfo:
            // "ops" becomes "global,ops". An id that is null, empty or already
            // contains "global" is left alone. GetCredentialByName does not do this, so it sends
            // whatever AppId an earlier call left behind.
            userInfo.AppId = string.IsNullOrEmpty(userInfo.AppId) || userInfo.AppId.Contains("global") ? userInfo.AppId : "global," + userInfo.AppId;

            ClearParams();
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter

            var path = "/api/v{apiVersion}/Credentials/{id}";
            var response = await MakeRequest(Method.Get, "GetById", path, userInfo);
            var _obj = JsonConvert.DeserializeObject<Credential>(response.Content);

            return new ApiResponse<Credential>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), _obj);
        }
    }
}

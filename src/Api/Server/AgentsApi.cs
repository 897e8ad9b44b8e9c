#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.Server.Agents;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RestSharp;

#endregion

namespace RenlaTo.Platform.SDK.Api.Server
{
    /// <summary>
    ///     Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class AgentsApi : BaseApi
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="AgentsApi" /> class
        /// </summary>
        public AgentsApi(string basePath, string accessToken, bool verifySSLCertificate,
            Cookie sessionCookieParam) : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam)
        {
        }

        /// <summary>
        ///     Connects an agent to the design server
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <returns>ConnectedViewModel</returns>
        public async Task<ApiResponse<ConnectedViewModel>> Connect(UserInfo userInfo, string agentId, ConnectAgentViewModel body = null)
        {
            #region snippet

            // Verify the required parameter 'agentId' is set
            if (agentId == null)
            {
                // The checks run before ClearParams, so a call that throws here never reaches the
                // request setup below.
                throw new ApiException(400, "Missing required parameter 'agentId' when calling AgentsApi->Connect");
            }

            // Verify the required parameter 'machineName' is set
            if (body?.MachineName == null)
            {
                // This also throws when body itself is null, so body is required here despite its
                // null default.
                throw new ApiException(400, "Missing required parameter 'machineName' when calling AgentsApi->Connect");
            }

            // Verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
            {
                // userInfo is used without a null check, so a null userInfo raises
                // NullReferenceException rather than ApiException. ApiVersion is required because
                // the path template holds {apiVersion} and this method adds no path value for it.
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AgentsApi->Connect");
            }

            ClearParams();

            if (agentId != null)
            {
                // The key must match the {agentID} placeholder in apiPath exactly. AddHeartbeat
                // uses agentId to match its own template.
                PathParams.Add("agentID", Configuration.ApiClient.ParameterToString(agentId));
            }

            AddBody(body);

            // make the HTTP request
            var apiPath = "/api/v{apiVersion}/Agents/{agentID}/Connect";
            RestResponse response = await MakeRequest(Method.Patch, "Connect", apiPath, userInfo);

            // The status code is not inspected, so an error reply is still parsed as
            // ConnectedViewModel. Headers that share a name give one entry, their values joined
            // by commas.
            return new ApiResponse<ConnectedViewModel>((int) response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), JsonConvert.DeserializeObject<ConnectedViewModel>(response.Content));

            #endregion
        }

        /// <summary>
        ///     Disconnects an agent from the design server
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <returns>IActionResult</returns>
        public async Task<ApiResponse<IActionResult>> Disconnect(UserInfo userInfo, string agentId, ConnectAgentViewModel body = null)
        {
            #region snippet

            // Verify the required parameter 'agentId' is set
            if (agentId == null)
            {
                throw new ApiException(400, "Missing required parameter 'agentId' when calling AgentsApi->Disconnect");
            }

            // Verify the required parameter 'machineName' is set
            if (body?.MachineName == null)
            {
                throw new ApiException(400, "Missing required parameter 'machineName' when calling AgentsApi->Disconnect");
            }

            // Verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
            {
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AgentsApi->Disconnect");
            }
            
            ClearParams();

            if (agentId != null)
            {
                PathParams.Add("agentID", Configuration.ApiClient.ParameterToString(agentId));
            }

            // query params
            if (body?.MachineName != null)
            {
                // Unlike Connect, Disconnect sends the body fields as query parameters and adds no
                // request body.
                QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "MachineName", body?.MachineName));
            }

            if (body?.MacAddresses != null)
            {
                // MacAddresses is optional and is left out of the query when null.
                QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "MacAddresses", body?.MacAddresses));
            }


            // make the HTTP request
            var apiPath = "/api/v{apiVersion}/Agents/{agentID}/Disconnect";
            RestResponse response = await MakeRequest(Method.Patch, "Disconnect", apiPath, userInfo);

            var content = new ObjectResult(JsonConvert.DeserializeObject(response.Content));
            return new ApiResponse<IActionResult>((int) response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), content);

            #endregion
        }

        /// <summary>
        /// Sends a heartbeat for the agent to userInfo.HeartbeatUrl instead of the configured base
        /// path, which is set back afterwards. It changes userInfo.AppId, and nothing here
        /// restores that.
        /// </summary>
        public async Task<ApiResponse<HeartbeatPerformedViewModel>> AddHeartbeat(UserInfo userInfo, string agentId, HeartbeatViewModel body = null)
        {
            #region snippet

            // Verify the required parameter 'agentId' is set
            if (agentId == null)
            {
                throw new ApiException(400, "Missing required parameter 'agentId' when calling AgentsApi->AddHeartbeat");
            }

            // Verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
            {
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AgentsApi->AddHeartbeat");
            }

            //dynamically set url-path to heartbeatURL rather than automation engine URL
            var basePath = Configuration.BasePath;
            Configuration.BasePath = userInfo.HeartbeatUrl;
            // Prefixes AppId with "global,", so "app1" becomes "global,app1". A null or empty
            // value stays as it is. A value that already contains "global" anywhere is left
            // unchanged, so a repeated call does not stack the prefix.
            userInfo.AppId = string.IsNullOrEmpty(userInfo.AppId) || userInfo.AppId.Contains("global") ? userInfo.AppId : "global," + userInfo.AppId; //for global messages
            ClearParams();

            if (agentId != null)
            {
                // The key is agentId here, matching {agentId} in this method's template.
                PathParams.Add("agentId", Configuration.ApiClient.ParameterToString(agentId));
            }

            AddBody(body);

            // make the HTTP request
            var apiPath = "/api/v{apiVersion}/Agents/{agentId}/AddHeartbeat";
            RestResponse response;
            try
            {
                response = await MakeRequest(Method.Post, "AddHeartbeat", apiPath, userInfo);
            }
            finally
            {
                // Later calls on this instance go to the configured base path again.
                Configuration.BasePath = basePath;
            }

            return new ApiResponse<HeartbeatPerformedViewModel>((int) response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                JsonConvert.DeserializeObject<HeartbeatPerformedViewModel>(response.Content));

            #endregion
        }

        /// <summary>
        ///     Resolves the agent based on the token sent
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <returns>ResolvedAgentResponseViewModel</returns>
        public async Task<ApiResponse<ResolvedAgentResponseViewModel>> Resolve(UserInfo userInfo, ResolveAgentViewModel body = null)
        {
            #region snippet

            // Verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
            {
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AgentsApi->Resolve");
            }

            ClearParams();

            // Only apiVersion is required. body may be null and is handed to AddBody unchecked.
            AddBody(body);

            // make the HTTP request
            var apiPath = "/api/v{apiVersion}/Agents/Resolve";
            RestResponse response = await MakeRequest(Method.Post, "Resolve", apiPath, userInfo);

            var content = JsonConvert.DeserializeObject<ResolvedAgentResponseViewModel>(response.Content);

            return new ApiResponse<ResolvedAgentResponseViewModel>((int) response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), content);


            #endregion
        }

        /// <summary>
        ///     Gets the agent by database ID
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <returns>AgentViewModel</returns>
        public async Task<ApiResponse<AgentViewModel>> GetAgent(UserInfo userInfo, string id)
        {
            #region snippet

            // Verify the required parameter 'id' is set
            if (id == null)
            {
                throw new ApiException(400, "Missing required parameter 'id' when calling AgentsApi->GetAgent");
            }

            // Verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
            {
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AgentsApi->GetAgent");
            }

            ClearParams();

            if (id != null)
            {
                PathParams.Add("id", Configuration.ApiClient.ParameterToString(id));
            }

            // make the HTTP request
            var apiPath = "/api/v{apiVersion}/Agents/{id}";
            // This is a GET with no body, and the agent is addressed only by the {id} path
            // segment.
            RestResponse response = await MakeRequest(Method.Get, "GetAgent", apiPath, userInfo);

            return new ApiResponse<AgentViewModel>((int) response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                JsonConvert.DeserializeObject<AgentViewModel>(response.Content));

            #endregion
        }
    }
}

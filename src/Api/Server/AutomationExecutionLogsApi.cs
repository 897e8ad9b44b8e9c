/*
 * Calls the server's automation execution log endpoints and wraps each reply in an ApiResponse of
 * AutomationExecutionLog. StartAutomation is sent as a POST, and EndAutomation as a PUT on a given
 * id. Each method throws ApiException with code 400 when a required value is null, then calls
 * ClearParams. It adds the id path parameter where needed and the optional body through AddBody,
 * then passes the template to MakeRequest. The status, headers and JSON payload are unpacked the
 * same way as in AssetsApi.
 */
using System;
using RestSharp;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Model.Server.Automations;
using Newtonsoft.Json;
using System.Linq;
using RenlaTo.Platform.SDK.Model.General.Auth;
using Microsoft.AspNetCore.Mvc;

namespace RenlaTo.Platform.SDK.Api.Server
{
    public class AutomationExecutionLogsApi : BaseApi
    {
        public AutomationExecutionLogsApi(String basePath, String accessToken, bool verifySSLCertificate, System.Net.Cookie sessionCookieParam) : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam)
        {
        }
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when a required parameter is missing</exception>
        /// <param name="body"> (optional)</param>
        /// <returns>AutomationExecutionLog</returns>
        public async System.Threading.Tasks.Task<ApiResponse<AutomationExecutionLog>> StartAutomation(UserInfo userInfo, AutomationExecutionLog body = null)
        {
            // verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AutomationExecutionLogsApi->StartAutomation");

            ClearParams();
            // body is optional and is passed to AddBody even when null. No path or query
            // parameters are set, so the template only needs apiVersion.
            AddBody(body);

            // make the HTTP request
            var response = await this.MakeRequest(RestSharp.Method.Post, "StartAutomation", $"/api/v{{apiVersion}}/AutomationExecutionLogs/StartAutomation", userInfo);

            return new ApiResponse<AutomationExecutionLog>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                JsonConvert.DeserializeObject<AutomationExecutionLog>(response.Content)
                );
        }

        public async System.Threading.Tasks.Task<ApiResponse<AutomationExecutionLog>> EndAutomation(UserInfo userInfo, String id, AutomationExecutionLog body = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling AutomationExecutionLogsApi->EndAutomation");
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AutomationExecutionLogsApi->EndAutomation");

            ClearParams();
            // The key "id" matches the {id} placeholder in the template, and the body, possibly
            // null, is added after it.
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter
            AddBody(body);

            // make the HTTP request
            var response = await this.MakeRequest(RestSharp.Method.Put, "EndAutomation", $"/api/v{{apiVersion}}/AutomationExecutionLogs/{{id}}/EndAutomation", userInfo);

            // As in StartAutomation, the status code does not decide whether the body is
            // deserialized; an error reply is still parsed as AutomationExecutionLog.
            return new ApiResponse<AutomationExecutionLog>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                JsonConvert.DeserializeObject<AutomationExecutionLog>(response.Content)
                );
        }

    }
}

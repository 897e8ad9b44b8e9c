#region

using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.Server.Alerts;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RestSharp;

#endregion

namespace RenlaTo.Platform.SDK.Api.Server
{
    /// <summary>
    ///     Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class AlertsApi : BaseApi
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="AlertsApi" /> class
        /// </summary>
        public AlertsApi(string basePath, string accessToken, bool verifySSLCertificate,
            Cookie sessionCookieParam) : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam)
        {
        }

        /// <summary>
        ///     Raises alert
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Raise Alert view model containing newAlert, senderId, and token</param>
        /// <returns>Alert</returns>
        public async Task<ApiResponse<Alert>> RaiseAlert(UserInfo userInfo, RaiseAlertViewModel body = null)
        {
            #region snippet

            // Verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
            {
                // userInfo is used unchecked, so a null userInfo gives NullReferenceException
                // rather than ApiException.
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AlertsApi->RaiseAlert");
            }

            ClearParams();

            // body is optional and is passed to AddBody even when null.
            AddBody(body);

            // make the HTTP request
            var apiPath = "/api/v{apiVersion}/Alerts/RaiseAlert";
            RestResponse response = await MakeRequest(Method.Post, "RaiseAlert", apiPath, userInfo);

            // The reply is parsed whatever its status code. A null Content makes DeserializeObject
            // throw, and an empty one yields null.
            var content = JsonConvert.DeserializeObject<Alert>(response.Content);
            return new ApiResponse<Alert>((int) response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), 
                content);

            #endregion
        }
    }
}

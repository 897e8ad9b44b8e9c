using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.BusinessCenter.WorkGoal;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RestSharp;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace RenlaTo.Platform.SDK.Api.BusinessCenter
{
    /// <summary>
    /// API reference for /api/v1/BusinessCenter/WorkGoals
    /// </summary>
    public class WorkGoalsApi : General.BaseApi
    {
        /// <summary>
        /// Creates an instance of /WorkGoals
        /// </summary>
        /// <param name="basePath">Url to the server</param>
        /// <param name="accessToken">Auth token</param>
        /// <param name="verifySSLCertificate">Certificate Verification</param>
        /// <param name="sessionCookieParam">Session Cookie</param>
        public WorkGoalsApi(string basePath, string accessToken,
            bool verifySSLCertificate, Cookie sessionCookieParam) : base(basePath,
            accessToken, verifySSLCertificate, sessionCookieParam)
        { }

        /// <summary>
        /// GET /api/v1/BusinessCenter/WorkGoals/GetWorkGoalByName/{name}
        /// </summary>
        /// <remarks>
        /// Gets the WorkGoal with the given name &lt;br /&gt;
        /// Permissions Required: WorkGoal - Read
        /// </remarks>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="name">Name of the WorkGoal</param>
        /// <returns></returns>
        public async Task<ApiResponse<WorkGoal>>
            GetWorkGoalByName(UserInfo userInfo, string name)
        {
            // verify the required parameter 'name' is set
            if (name == null)
                throw new ApiException(400,
                    "Missing required parameter 'name' when calling WorkGoalsApi->GetWorkGoalByName");

            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkGoalsApi->GetWorkGoalByName");

            ClearParams();

            PathParams.Add("name",
                Configuration.ApiClient
                .ParameterToString(name)); // path parameter

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkGoals/GetWorkGoalByName/{name}";
            RestResponse restResponse = await MakeRequest(Method.Get, "GetWorkGoalByName",
                    localVarPath, userInfo);

            var deserializedContent = JsonConvert.DeserializeObject<WorkGoal>(restResponse.Content);

            return new ApiResponse<WorkGoal>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }
    }
}

using System;
using RestSharp;
using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.General.Entity;
using RenlaTo.Platform.SDK.Model.Server.Schedules;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace RenlaTo.Platform.SDK.Api.Server
{
    /// <summary>
    /// Client for the schedule endpoints. Each method clears the shared parameter collections,
    /// fills them, then calls MakeRequest, and that order must hold.
    /// </summary>
    public class SchedulesApi : BaseApi
    {
        public SchedulesApi(String basePath, String accessToken, bool verifySSLCertificate, Cookie sessionCookieParam) : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam) { }

        /// <summary>
        /// Returns all schedules from storage
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="filter"> (optional)</param>
        /// <param name="orderBy"> (optional)</param>
        /// <param name="top"> (optional)</param>
        /// <param name="skip"> (optional)</param>
        /// <returns>PaginatedList&lt;AllSchedulesViewModel&gt;</returns>
        public async System.Threading.Tasks.Task<ApiResponse<PaginatedList<AllSchedulesViewModel>>> GetAll(UserInfo userInfo, string filter = null, string orderBy = null, int? top = null, int? skip = null)
        {
            // verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling SchedulesApi->GetAll");

            // Cleared before anything is added, so path, query or body values from an earlier call
            // on this object are not sent again.
            ClearParams();
            // The {apiVersion} segment is not added to PathParams here. It depends on
            // userInfo.ApiVersion, which is why that value is checked first; with ApiVersion 1 the
            // path reads /api/v1/Schedules.
            var path_ = "/api/v{apiVersion}/Schedules";

            // make the HTTP request
            var response = await MakeRequest(
                Method.Get,
                "GetAll",
                path_,
                userInfo,
                filter,
                orderBy,
                top,
                skip);

            // The status code is not checked before this. An empty body gives null data, and a
            // body of another shape can throw from JsonConvert.
            var data = JsonConvert.DeserializeObject<PaginatedList<AllSchedulesViewModel>>(response.Content);

            // Each header name becomes one entry with its values joined by commas, also when
            // the name repeats.
            return new ApiResponse<PaginatedList<AllSchedulesViewModel>>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), data);
        }

        /// <summary>
        /// Get Schedule By Name
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="scheduleName">(required)</param>
        /// <returns>ScheduleViewModel</returns>
        public async System.Threading.Tasks.Task<ApiResponse<ScheduleViewModel>> GetViewByName(UserInfo userInfo, String scheduleName)
        {
            // verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling SchedulesApi->GetViewByName");
            // verify the required parameter 'scheduleName' is set
            if (scheduleName == null)
                throw new ApiException(400, "Missing required parameter 'scheduleName' when calling SchedulesApi->GetViewByName");

            ClearParams();

            // scheduleName is known non-null here. It fills {scheduleName}, so the name travels as
            // a path segment, not as a query value.
            if (scheduleName != null) PathParams.Add("scheduleName", Configuration.ApiClient.ParameterToString(scheduleName));
            var path_ = "/api/v{apiVersion}/Schedules/GetScheduleViewByName/{scheduleName}";

            var response = await MakeRequest(
                Method.Get,
                "GetViewByName",
                path_,
                userInfo);

            var data = JsonConvert.DeserializeObject<ScheduleViewModel>(response.Content);

            return new ApiResponse<ScheduleViewModel>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), data);
        }

        /// <summary>
        /// Runs the schedule now
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">(required)</param>
        /// <param name="body"> (optional)</param>
        /// <returns>List&lt;Guid?&gt;</returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<Guid?>>> RunNow(UserInfo userInfo, Guid? id, RunNowViewModel body = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling SchedulesApi->RunNow");
            // verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling SchedulesApi->RunNow");

            ClearParams();
            // id is a nullable Guid, already checked above; ParameterToString gives the text of
            // the {id} segment.
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id));
            AddBody(body);

            var path_ = "/api/v{apiVersion}/Schedules/{id}/RunNow";

            // make the HTTP request
            var response = await MakeRequest(
                Method.Post,
                "RunNow",
                path_,
                userInfo);

            // The server answers with a JSON array of nullable Guids, and an empty array gives an
            // empty list.
            var data = JsonConvert.DeserializeObject<List<Guid?>>(response.Content);
            return new ApiResponse<List<Guid?>>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), data);
        }
    }
}

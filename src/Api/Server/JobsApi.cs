using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using RenlaTo.Platform.SDK.Model.Server.Jobs;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Emails;
using RenlaTo.Platform.SDK.Model.General.API;
using System.Net;
using RenlaTo.Platform.SDK.Model.General.Entity;

namespace RenlaTo.Platform.SDK.Api.Server
{
	public class JobsApi : BaseApi
    {
		public JobsApi(String basePath, String accessToken, bool verifySSLCertificate, Cookie sessionCookieParam) : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam) { }

		/// <summary>
		/// Patch Job (Partial update)
		/// </summary>
		/// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
		/// <param name="userInfo">Authentication credentials</param>
		/// <param name="id">The ID of the Job to update</param>
		/// <param name="body">The Json Patch document</param>
		/// <returns>ActionResult</returns>
		public async System.Threading.Tasks.Task<ApiResponse<IActionResult>> Patch(UserInfo userInfo, string id, List<Operation> body = null)
		{
			// These 400s are raised before ClearParams, so a rejected call sends nothing and
			// leaves the previous parameters untouched.
			if (id == null)
				throw new ApiException(400, "Missing required parameter 'id' when calling JobsApi->Patch");
			// userInfo itself is not checked; a null one throws NullReferenceException at this
			// access rather than an ApiException.
			if (userInfo.ApiVersion == null)
				throw new ApiException(400, "Missing required parameter 'apiVersion' when calling JobsApi->Patch");

			// create path and map variables
			String path = "/api/v{apiVersion}/Jobs/{id}";
			// Parameters are instance state shared by every method, so clearing must come before
			// any Add or values from an earlier call go out with this one.
			ClearParams();
			if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter
			// body is a list of JSON Patch operations sent with PATCH, unlike Update, which sends
			// a whole job document to the same route.
			AddBody(body);

			// make the HTTP request
			RestResponse response = await MakeRequest(Method.Patch, "Patch", path, userInfo);
			IActionResult result = new ObjectResult(JsonConvert.DeserializeObject(response.Content));
			return new ApiResponse<IActionResult>((int)response.StatusCode,
				response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
		}

		/// <summary>
		/// Update Job (Full document update)
		/// </summary>
		/// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
		/// <param name="userInfo">Authentication credentials</param>
		/// <param name="id">The ID of the Job to update</param>
		/// <param name="body">The Job document</param>
		/// <returns>Job</returns>
		public async System.Threading.Tasks.Task<ApiResponse<Job>> Update(UserInfo userInfo, string id, CreateJobViewModel body = null)
		{
			if (id == null)
				throw new ApiException(400, "Missing required parameter 'id' when calling JobsApi->Update");
            if (userInfo.ApiVersion == null)
				throw new ApiException(400, "Missing required parameter 'apiVersion' when calling JobsApi->Update");

			// create path and map variables
			String path = "/api/v{apiVersion}/Jobs/{id}";
			ClearParams();
			if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter
			// Same route as Patch; only the HTTP method and the body type differ.
			AddBody(body);

			// make the HTTP request
			RestResponse response = await MakeRequest(Method.Put, "Update", path, userInfo);
			// StatusCode is handed back unchecked alongside whatever the body deserializes to.
			Job result = JsonConvert.DeserializeObject<Job>(response.Content);
			return new ApiResponse<Job>((int)response.StatusCode,
				response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
		}

		/// <summary>
		/// Update an existing Job status  
		/// </summary>
		/// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
		/// <param name="userInfo">Authentication credentials</param>
		/// <param name="id">ID of the Job that needs to be updated</param>
		/// <param name="status">the status Type that needs to be updated</param>
		/// <param name="body">(optional)</param>
		/// <returns>Job</returns>
		public async System.Threading.Tasks.Task<ApiResponse<Job>> UpdateStatus(UserInfo userInfo, string id, JobStatusType status, JobsStatusReportViewModel body = null)
		{
			// agentId is checked first, so when several values are missing the error names
			// agentId.
			if (userInfo.AgentId == null)
				throw new ApiException(400, "Missing required parameter 'agentId' when calling JobsApi->UpdateStatus");
			if (id == null)
				throw new ApiException(400, "Missing required parameter 'id' when calling JobsApi->UpdateStatus");
			if (userInfo.ApiVersion == null)
				throw new ApiException(400, "Missing required parameter 'apiVersion' when calling JobsApi->UpdateStatus");

			// create path and map variables
			String path = "/api/v{apiVersion}/Jobs/{id}/Status/{status}";
			ClearParams();
			if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter
			// status has no null guard and is always added as a path segment in its string form.
			PathParams.Add("status", Configuration.ApiClient.ParameterToString(status)); // path parameter
			// agentId goes in the query string, not in the path or the body.
			if (userInfo.AgentId != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "agentId", userInfo.AgentId)); // query parameter
			AddBody(body);

			// make the HTTP request
			RestResponse response = await MakeRequest(Method.Put, "UpdateStatus", path, userInfo);

			return new ApiResponse<Job>((int)response.StatusCode,
				response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), JsonConvert.DeserializeObject<Job>(response.Content));
		}

		/// <summary>
		/// update jobs of the robot  
		/// </summary>
		/// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
		/// <param name="userInfo">Authentication credentials</param>
		/// <param name="id">ID of the Job to update</param>
		/// <param name="body">(optional)</param>
		/// <returns>Job</returns>
		public async System.Threading.Tasks.Task<ApiResponse<Job>> UpdateJobWithBusinessEntity(UserInfo userInfo, string id, JobBusinessEntityViewModel body = null)
		{
			if (id == null)
				throw new ApiException(400, "Missing required parameter 'id' when calling JobsApi->UpdateJobWithBusinessEntity");
			if (userInfo.ApiVersion == null)
				throw new ApiException(400, "Missing required parameter 'apiVersion' when calling JobsApi->UpdateJobWithBusinessEntity");

			// create path and map variables
			String path = "/api/v{apiVersion}/Jobs/{id}/BusinessEntity";
			ClearParams();
			if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter
			AddBody(body);

			// make the HTTP request
			RestResponse response = await MakeRequest(Method.Put, "UpdateJobWithBusinessEntity", path, userInfo);
			Job result = JsonConvert.DeserializeObject<Job>(response.Content);
			return new ApiResponse<Job>((int)response.StatusCode,
				response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
		}

		/// <summary>
		/// Add a checkpoint to the job
		/// </summary>
		/// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
		/// <param name="userInfo">Authentication credentials</param>
		/// <param name="jobId"></param>
		/// <param name="body">(optional)</param>
		/// <returns>JobCheckpoint</returns>
		public async System.Threading.Tasks.Task<ApiResponse<JobCheckpoint>> AddCheckpoint(UserInfo userInfo, string jobId, JobCheckpoint body = null)
		{
			// jobId names the job the checkpoint is added to; the checkpoint itself travels in
			// body.
			if (jobId == null)
				throw new ApiException(400, "Missing required parameter 'jobId' when calling JobsApi->AddCheckpoint");
			if (userInfo.ApiVersion == null)
				throw new ApiException(400, "Missing required parameter 'apiVersion' when calling JobsApi->AddCheckpoint");

			// create path and map variables
			string path = "/api/v{apiVersion}/Jobs/{jobId}/AddCheckpoint";
			ClearParams();
			// This route's placeholder is {jobId}, so the key must be "jobId", not the "id" used
			// by the other job routes.
			if (jobId != null) PathParams.Add("jobId", Configuration.ApiClient.ParameterToString(jobId)); // path parameter
			AddBody(body);

			// make the HTTP request
			RestResponse response = await MakeRequest(Method.Post, "AddCheckpoint", path, userInfo);
			JobCheckpoint result = JsonConvert.DeserializeObject<JobCheckpoint>(response.Content);
			return new ApiResponse<JobCheckpoint>((int)response.StatusCode,
				response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);

		}

		/// <summary>
		/// Create a Job 
		/// </summary>
		/// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
		/// <param name="userInfo">Authentication credentials</param>
		/// <param name="body">The job document</param>
		/// <returns>Job</returns>
		public async System.Threading.Tasks.Task<ApiResponse<Job>> Create(UserInfo userInfo, CreateJobViewModel body = null)
		{
			if (userInfo.ApiVersion == null)
				throw new ApiException(400, "Missing required parameter 'apiVersion' when calling JobsApi->Create");

			// create path and map variables
			string path = "/api/v{apiVersion}/Jobs";
			// Create has no path values; only apiVersion and the optional body are sent.
			ClearParams();
			AddBody(body);

			// make the HTTP request
			RestResponse response = await MakeRequest(Method.Post, "Create", path, userInfo);
			Job result = JsonConvert.DeserializeObject<Job>(response.Content);
			return new ApiResponse<Job>((int)response.StatusCode,
				response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
		}

		/// <summary>
		/// Get an Existing Job detail
		/// </summary>
		/// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
		/// <param name="userInfo">Authentication credentials</param>
		/// <param name="id">ID of the Job</param>
		/// <returns>Job</returns>
		public async System.Threading.Tasks.Task<ApiResponse<Job>> Get(UserInfo userInfo, string id)
		{
			if (id == null)
				throw new ApiException(400, "Missing required parameter 'id' when calling JobsApi->Get");
			if (userInfo.ApiVersion == null)
				throw new ApiException(400, "Missing required parameter 'apiVersion' when calling JobsApi->Get");

			// create path and map variables
			String path = "/api/v{apiVersion}/Jobs/{id}";
			ClearParams();
			if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter

			// make the HTTP request
			RestResponse response = await MakeRequest(Method.Get, "Get", path, userInfo);

			return new ApiResponse<Job>((int)response.StatusCode,
				response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), JsonConvert.DeserializeObject<Job>(response.Content));
		}

		/// <summary>
		/// Return a list of JobCheckpoint objects
		/// </summary>
		/// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
		/// <param name="userInfo">Authentication credentials</param>
		/// <param name="jobId"></param>
		/// <param name="top"></param>
		/// <param name="skip"></param>
		/// <returns>PaginatedList</returns>
		public async System.Threading.Tasks.Task<ApiResponse<PaginatedList<JobCheckpoint>>> GetCheckpoints(UserInfo userInfo, string jobId, string filter = null, string orderBy = null, int? top = null, int? skip = null)
		{
			if (jobId == null)
				throw new ApiException(400, "Missing required parameter 'jobId' when calling JobsApi->GetCheckpoints");
			if (userInfo.ApiVersion == null)
				throw new ApiException(400, "Missing required parameter 'apiVersion' when calling JobsApi->GetCheckpoints");

			// create path and map variables
			string path = "/api/v{apiVersion}/Jobs/{jobId}/JobCheckpoints";
			ClearParams();
			// Same {jobId} key as AddCheckpoint, not "id".
			if (jobId != null) PathParams.Add("jobId", Configuration.ApiClient.ParameterToString(jobId)); // path parameter

			// make the HTTP request
			RestResponse response = await MakeRequest(Method.Get, "GetCheckpoints", path, userInfo, filter, orderBy, top, skip);

			return new ApiResponse<PaginatedList<JobCheckpoint>>((int)response.StatusCode,
				response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
				JsonConvert.DeserializeObject<PaginatedList<JobCheckpoint>>(response.Content));
		}

		/// <summary>
		/// Return a JobCheckpoint object
		/// </summary>
		/// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
		/// <param name="userInfo">Authentication credentials</param>
		/// <param name="id"></param>
		/// <returns>JobCheckpoint</returns>
		public async System.Threading.Tasks.Task<ApiResponse<JobCheckpoint>> GetCheckpoint(UserInfo userInfo, string id)
		{
			if (id == null)
				throw new ApiException(400, "Missing required parameter 'id' when calling JobsApi->GetCheckpoint");
			if (userInfo.ApiVersion == null)
				throw new ApiException(400, "Missing required parameter 'apiVersion' when calling JobsApi->GetCheckpoint");

			// create path and map variables
			String path = "/api/v{apiVersion}/Jobs/JobCheckpointLogs/{id}";
			ClearParams();
			// id here is a checkpoint id: it fills JobCheckpointLogs/{id}, a route not nested
			// under a job id.
			if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter

			// make the HTTP request
			RestResponse response = await MakeRequest(Method.Get, "GetCheckpoint", path, userInfo);

			JobCheckpoint result = JsonConvert.DeserializeObject<JobCheckpoint>(response.Content);
			return new ApiResponse<JobCheckpoint>((int)response.StatusCode,
				response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
		}

		/// <summary>
		/// Return a Job View Model
		/// </summary>
		/// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
		/// <param name="userInfo">Authentication credentials</param>
		/// <param name="id"></param>
		/// <returns>JobView</returns>
		public async System.Threading.Tasks.Task<ApiResponse<JobViewModel>> GetJobView(UserInfo userInfo, string id)
		{
			if (id == null)
				throw new ApiException(400, "Missing required parameter 'id' when calling JobsApi->GetJobView");
			if (userInfo.ApiVersion == null)
				throw new ApiException(400, "Missing required parameter 'apiVersion' when calling JobsApi->GetJobView");

			// create path and map variables
			String path = "/api/v{apiVersion}/Jobs/view/{id}";
			ClearParams();
			// Unlike Get, this reads /Jobs/view/{id} and returns a JobViewModel rather than a Job.
			if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter

			// make the HTTP request
			RestResponse response = await MakeRequest(Method.Get, "GetJobView", path, userInfo);

			return new ApiResponse<JobViewModel>((int)response.StatusCode,
				response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), JsonConvert.DeserializeObject<JobViewModel>(response.Content));
		}
	}
}

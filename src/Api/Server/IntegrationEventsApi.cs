/*
 * Wraps two integration-event routes: a POST that raises a business event by id with an optional
 * RaiseBusinessEventViewModel body, and a GET that looks an event up by name. Each method checks
 * its required inputs, clears and refills the path and body parameters, and sends the request
 * through MakeRequest. It then returns the status code, the headers and the JSON reply read as an
 * IntegrationEvent.
 */
using System;
using System.Linq;
using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RestSharp;
using RenlaTo.Platform.SDK.Model.Server.IntegrationEvents;
using RenlaTo.Platform.SDK.Model.Server.Jobs;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Model.General.Auth;
using System.Net;

namespace RenlaTo.Platform.SDK.Api.Server
{
    public class IntegrationEventsApi : BaseApi
    {
		public IntegrationEventsApi(String basePath, String accessToken, bool verifySSLCertificate, Cookie sessionCookieParam) : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam) { }

		public async System.Threading.Tasks.Task<ApiResponse<IntegrationEvent>> RaiseBusinessEvent(UserInfo userInfo, string id, RaiseBusinessEventViewModel body = null)
		{
			// id is checked before the API version, so when both are missing the exception names
			// id.
			if (id == null)
				throw new ApiException(400, "Missing required parameter 'id' when calling IntegrationEventsApi->RaiseBusinessEvent");
			if (userInfo.ApiVersion == null)
				throw new ApiException(400, "Missing required parameter 'apiVersion' when calling IntegrationEventsApi->RaiseBusinessEvent");

			// create path and map variables
			String path = "/api/v{apiVersion}/IntegrationEvents/BusinessEvents/RaiseEvent/{id}";
			ClearParams();
			if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter
			AddBody(body);

			// make the HTTP request
			RestResponse response = await MakeRequest(Method.Post, "RaiseBusinessEvent", path, userInfo);
			// The raw response content is deserialized without first looking at the status code.
			IntegrationEvent result = JsonConvert.DeserializeObject<IntegrationEvent>(response.Content);
			return new ApiResponse<IntegrationEvent>((int)response.StatusCode,
				response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
		}

		public async System.Threading.Tasks.Task<ApiResponse<IntegrationEvent>> GetBusinessEventByName(UserInfo userInfo, string eventName)
		{
			if (userInfo.ApiVersion == null) throw new ApiException(400, "Missing required parameter 'apiVersion' when calling IntegrationEventsApi->GetBusinessEventByName");

			// create path and map variables
			String path = "/api/v{apiVersion}/IntegrationEvents/GetBusinessEventByName/{businessEventName}";
			ClearParams();
			// The event name fills the {businessEventName} placeholder of the route template.
			if (eventName != null) PathParams.Add("businessEventName", Configuration.ApiClient.ParameterToString(eventName)); // path parameter

			// make the HTTP request
			RestResponse response = await MakeRequest(Method.Get, "GetBusinessEventByName", path, userInfo);
			IntegrationEvent result = JsonConvert.DeserializeObject<IntegrationEvent>(response.Content);
			// Header values that share a name are joined with commas into one dictionary entry;
			// for example, two Via headers "x" and "y" become "x,y".
			return new ApiResponse<IntegrationEvent>((int)response.StatusCode,
				response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
		}
	}
}

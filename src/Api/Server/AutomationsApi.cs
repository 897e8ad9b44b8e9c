using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.General.Entity;
using RenlaTo.Platform.SDK.Model.Server.Automations;
using RestSharp;
using System.IO;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Api.General;

namespace RenlaTo.Platform.SDK.Api.Server
{
    /// <summary>
    /// Client for the automation endpoints. Each call rebuilds the request parameters held on this
    /// instance, so one instance should serve one call at a time.
    /// </summary>
    public class AutomationsApi : BaseApi
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AutomationsApi"/> class
        /// </summary>
        public AutomationsApi(String basePath, string accessToken, bool verifySSLCertificate, Cookie sessionCookieParam)
            : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam)
        {
        }

        /// <summary>
        /// Updates an automation&#39;s parameters.
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>List&lt;AutomationParameter&gt;</returns>
        public async Task<ApiResponse<List<AutomationParameter>>> UpdateParameters(UserInfo userInfo, string automationId, List<AutomationParameter> body = null)
        {
            // verify the required parameter 'automationId' is set
            if (automationId == null)
                throw new ApiException(400, "Missing required parameter 'automationId' when calling AutomationsApi->UpdateParameters");
            // Every path below contains {apiVersion}, and no call fills it from its own arguments.
            // A missing version is therefore rejected before any request is sent. A null userInfo
            // fails here with NullReferenceException, not ApiException.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AutomationsApi->UpdateParameters");

            // This runs before any parameter is added, so the reset cannot drop values set for
            // this call.
            ClearParams();
            if (automationId != null) PathParams.Add("automationId", Configuration.ApiClient.ParameterToString(automationId)); // path parameter
            AddBody(body);

            var path = "/api/v{apiVersion}/Automations/{automationId}/UpdateParameters";
            var response = await MakeRequest(Method.Post, "UpdateParameters", path, userInfo);
            var _obj = JsonConvert.DeserializeObject<List<AutomationParameter>>(response.Content);

            // A header name the reply lists twice gives one entry. An empty reply
            // body leaves _obj null, while status and headers are still returned.
            return new ApiResponse<List<AutomationParameter>>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), _obj);
        }

        /// <summary>
        /// Uploads an automation.
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Automation</returns>
        public async Task<ApiResponse<Automation>> Upload(UserInfo userInfo, string name, FileStream _file, string automationEngine, string description, string buildVersion)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AutomationsApi->Upload");

            ClearParams();
            // Only non-null fields are sent. A null one is left out rather than sent as an empty
            // value.
            if (name != null) FormParams.Add("Name", Configuration.ApiClient.ParameterToString(name)); // form parameter
            if (automationEngine != null) FormParams.Add("AutomationEngine", Configuration.ApiClient.ParameterToString(automationEngine)); // form parameter
            if (description != null) FormParams.Add("Description", Configuration.ApiClient.ParameterToString(description)); // form parameter
            if (buildVersion != null) FormParams.Add("BuildVersion", Configuration.ApiClient.ParameterToString(buildVersion)); // form parameter
            // The key is the stream's full path. A null stream sends the form fields with no file
            // attached.
            if (_file != null) FileParams.Add(_file.Name, Configuration.ApiClient.ParameterToFile("File", _file));

            var path = "/api/v{apiVersion}/Automations";
            var response = await MakeRequest(Method.Post, "Upload", path, userInfo);
            var _obj = JsonConvert.DeserializeObject<Automation>(response.Content);

            return new ApiResponse<Automation>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), _obj);
        }


        /// <summary>
        /// Gets a paginated view of all automations.
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="filter">Filters the pull based on selected entity field and value (optional)</param>
        /// <param name="orderBy">Orders the pull by the selected entity field (optional)</param>
        /// <param name="top">Selects a top limit of entities to pull (optional)</param>
        /// <param name="skip">Selects the number of entities to skip before returning the rest (optional)</param>
        /// <returns>PaginatedList&lt;AllAutomationsViewModel&gt;</returns>
        public async Task<ApiResponse<PaginatedList<AllAutomationsViewModel>>> GetAllView(UserInfo userInfo, string filter = null, string orderBy = null, int? top = null, int? skip = null)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AutomationsApi->GetAllView");

            ClearParams();
            // Prefixes the app id with "global,", so "sales" becomes "global,sales". A null or
            // empty id stays as it is. So does any id that already contains "global" anywhere,
            // which keeps repeated calls from prefixing twice. The new value is written back to
            // the caller's userInfo and stays there for later calls.
            userInfo.AppId = string.IsNullOrEmpty(userInfo.AppId) || userInfo.AppId.Contains("global") ? userInfo.AppId : "global," + userInfo.AppId;

            var path = "/api/v{apiVersion}/Automations/view";
            var response = await MakeRequest(Method.Get, "GetAllView", path, userInfo, filter, orderBy, top, skip);
            var _obj = JsonConvert.DeserializeObject<PaginatedList<AllAutomationsViewModel>>(response.Content);

            return new ApiResponse<PaginatedList<AllAutomationsViewModel>>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), _obj);
        }

        /// <summary>
        /// Gets the view of an automation by id.
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>AutomationViewModel</returns>
        public async Task<ApiResponse<AutomationViewModel>> GetViewById(UserInfo userInfo, string id)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling AutomationsApi->GetViewById");
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AutomationsApi->GetViewById");
            
            // This is the same rewrite as in GetAllView, and it is likewise kept on the caller's
            // userInfo.
            userInfo.AppId = string.IsNullOrEmpty(userInfo.AppId) || userInfo.AppId.Contains("global") ? userInfo.AppId : "global," + userInfo.AppId;

            ClearParams();
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter

            var path = "/api/v{apiVersion}/Automations/view/{id}";
            var response = await MakeRequest(Method.Get, "GetViewById", path, userInfo);
            var _obj = JsonConvert.DeserializeObject<AutomationViewModel>(response.Content);

            return new ApiResponse<AutomationViewModel>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), _obj);
        }

        /// <summary>
        /// Exports the file of an automation.
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>MemoryStream</returns>
        public async Task<ApiResponse<MemoryStream>> ExportAutomation(UserInfo userInfo, string id)
        {
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling AutomationsApi->ExportFile");
            // Both checks throw before ClearParams, so a rejected call leaves the parameters of
            // the previous call untouched.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AutomationsApi->ExportFile");

            userInfo.AppId = string.IsNullOrEmpty(userInfo.AppId) || userInfo.AppId.Contains("global") ? userInfo.AppId : "global," + userInfo.AppId;

            ClearParams();
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter

            var path = "/api/v{apiVersion}/Automations/{id}/Export";
            var response = await MakeRequest(Method.Get, "ExportFile", path, userInfo);
            // The export is binary, so the raw bytes are used. Reading Content would decode them
            // as text and could change them.
            var _obj = WriteByteArrayToStream(response.RawBytes);

            return new ApiResponse<MemoryStream>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), _obj);
        }

        /// <summary>
        /// Gets an automation by id.
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Automation</returns>
        public async Task<ApiResponse<Automation>> Get(UserInfo userInfo, string id)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling AutomationsApi->GetAutomation");
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AutomationsApi->GetAutomation");

            // Unlike GetViewById, no "global," prefix is added here. An AppId already prefixed by
            // an earlier call on the same userInfo is still sent in its prefixed form.
            ClearParams();
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter

            var path = "/api/v{apiVersion}/Automations/{id}";
            var response = await MakeRequest(Method.Get, "GetAutomation", path, userInfo);
            var _obj = JsonConvert.DeserializeObject<Automation>(response.Content);

            return new ApiResponse<Automation>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), _obj);
        }
    }
}

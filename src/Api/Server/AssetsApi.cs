/*
 * Wraps the server's asset endpoints under /api/v{apiVersion}/Assets as async calls, each
 * returning an ApiResponse that holds the numeric status code, the headers and a typed payload.
 * Every method follows the same sequence. It throws ApiException with code 400 when a required
 * argument or userInfo.ApiVersion is null, then calls ClearParams. It then fills the PathParams,
 * QueryParams, FormParams or FileParams collections it needs, and finally hands an HTTP method, an
 * operation name, a path template and userInfo to MakeRequest. ClearParams always runs before any
 * parameter is added. Most methods deserialize the body as JSON, but ExportFile passes the raw
 * response to GetFileResponse instead.
 */
using System;
using System.Collections.Generic;
using RestSharp;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.Server.Assets;
using RenlaTo.Platform.SDK.Api.General;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Model.General.Auth;
using Microsoft.AspNetCore.Mvc;
using System.Net;
using System.Linq;
using RenlaTo.Platform.SDK.Model.Server.Storage;

namespace RenlaTo.Platform.SDK.Api.Server
{
    /// <summary>
    /// Declares no fields of its own; each method fills the inherited parameter collections and
    /// relies on BaseApi to send the request.
    /// </summary>
    public class AssetsApi : BaseApi
    {
        /// <summary>
        /// Passes every argument unchanged to BaseApi; verifySSLCertificate and sessionCookieParam
        /// are not read anywhere else in this class.
        /// </summary>
        public AssetsApi(String basePath, String accessToken, bool verifySSLCertificate, Cookie sessionCookieParam) : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam)
        {
        }
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when a required parameter is missing</exception>
        /// <param name="assetName">name of the asset to be fetched</param>
        /// <param name="assetType">Type (optional)</param>
        /// <returns>Asset</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Asset>> GetAssetByName(UserInfo userInfo, String assetName, String assetType = null)
        {
            // verify the required parameter 'assetName' is set
            if (assetName == null)
                throw new ApiException(400, "Missing required parameter 'assetName' when calling AssetsApi->GetAssetByName");
            // userInfo is dereferenced without a null check, so a null userInfo raises
            // NullReferenceException rather than ApiException. Because assetName is checked first,
            // a call missing both values reports assetName.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AssetsApi->GetAssetByName");

            // Runs before any parameter is added, in this method and every other one here.
            ClearParams();
            // The doubled braces in the interpolated template below are escapes, so the path keeps
            // literal {apiVersion} and {assetName} placeholders. The key "assetName" matches the
            // second one, and the null test always passes here because of the earlier throw.
            if (assetName != null) PathParams.Add("assetName", Configuration.ApiClient.ParameterToString(assetName)); // path parameter
            // The agent id comes from userInfo rather than from an argument, and this is the only
            // method in the class that sends it. When AgentId is null, the query string simply has
            // no agentId.
            if (userInfo.AgentId != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "agentId", userInfo.AgentId)); // query parameter
            // A null assetType leaves the parameter out entirely, so the server sees no assetType
            // at all rather than an empty one.
            if (assetType != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "assetType", assetType)); // query parameter

            // make the HTTP request
            var response = await this.MakeRequest(RestSharp.Method.Get, "GetAssetByName", $"/api/v{{apiVersion}}/Assets/GetAssetByName/{{assetName}}", userInfo);

            // Headers are keyed by name, and a repeated name gives one entry with its values
            // joined by commas. A null Content makes JsonConvert throw, and an empty body
            // gives a null payload.
            return new ApiResponse<Asset>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                JsonConvert.DeserializeObject<Asset>(response.Content)
                );
        }
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when a required parameter is missing</exception>
        /// <param name="id">id of the asset</param>
        /// <param name="value"> (optional)</param>
        /// <returns>Asset</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Asset>> AddNumber(UserInfo userInfo, String id, int? value = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling AssetsApi->AddNumber");
            // Same guard order as GetAssetByName: id is checked first, then ApiVersion, and a null
            // userInfo fails with NullReferenceException.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AssetsApi->AddNumber");

            ClearParams();
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter
            // Because value is int?, a value of 0 is still sent as value=0. Only null omits it,
            // leaving the amount to the server.
            if (value != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "value", value)); // query parameter

            // make the HTTP request
            var response = await this.MakeRequest(RestSharp.Method.Put, "AddNumber", $"/api/v{{apiVersion}}/Assets/{{id}}/Add", userInfo);

            // A non-success status does not throw; the body is still deserialized as Asset. With
            // Newtonsoft's default settings, JSON fields that Asset lacks are skipped, so a 404
            // whose body is an error object yields an Asset with default members next to status
            // 404.
            return new ApiResponse<Asset>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                JsonConvert.DeserializeObject<Asset>(response.Content)
                );
        }
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when a required parameter is missing</exception>
        /// <param name="id">id of the asset</param>
        /// <param name="value">value (optional)</param>
        /// <returns>Asset</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Asset>> AppendText(UserInfo userInfo, String id, String value = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling AssetsApi->AppendText");
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AssetsApi->AppendText");

            ClearParams();
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter
            // Only null is skipped; any non-null string, including one made only of spaces, is
            // passed on as the value query parameter.
            if (value != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "value", value)); // query parameter

            // make the HTTP request
            var response = await this.MakeRequest(RestSharp.Method.Put, "AppendText", $"/api/v{{apiVersion}}/Assets/{{id}}/Append", userInfo);

            // The cast turns the HttpStatusCode enum into its number, for example
            // HttpStatusCode.OK into 200.
            return new ApiResponse<Asset>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                JsonConvert.DeserializeObject<Asset>(response.Content)
                );
        }
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when a required parameter is missing</exception>
        /// <param name="id">id of the asset</param>
        /// <returns>Asset</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Asset>> DecrementNumber(UserInfo userInfo, String id)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling AssetsApi->DecrementNumber");
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AssetsApi->DecrementNumber");

            ClearParams();
            // No amount is sent; only the id in the path and the /Decrement suffix of the template
            // distinguish this call.
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter

            // make the HTTP request
            var response = await this.MakeRequest(RestSharp.Method.Put, "DecrementNumber", $"/api/v{{apiVersion}}/Assets/{{id}}/Decrement", userInfo);

            return new ApiResponse<Asset>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                JsonConvert.DeserializeObject<Asset>(response.Content)
                );
        }
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when a required parameter is missing</exception>
        /// <param name="id">id of the asset</param>
        /// <returns>Asset</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Asset>> IncrementNumber(UserInfo userInfo, String id)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling AssetsApi->IncrementNumber");
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AssetsApi->IncrementNumber");

            ClearParams();
            // Like DecrementNumber, this sends only the id, and the /Increment suffix of the
            // template selects the operation.
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter

            // make the HTTP request
            var response = await this.MakeRequest(RestSharp.Method.Put, "IncrementNumber", $"/api/v{{apiVersion}}/Assets/{{id}}/Increment", userInfo);

            return new ApiResponse<Asset>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                JsonConvert.DeserializeObject<Asset>(response.Content)
                );
        }
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when a required parameter is missing</exception>
        /// <param name="id">id of the asset</param>
        /// <param name="value"> (optional)</param>
        /// <returns>Asset</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Asset>> SubtractNumber(UserInfo userInfo, String id, int? value = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling AssetsApi->SubtractNumber");
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AssetsApi->SubtractNumber");

            ClearParams();
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter
            // Same int? rule as AddNumber: 0 is sent, and null is left out.
            if (value != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "value", value)); // query parameter

            // make the HTTP request
            var response = await this.MakeRequest(RestSharp.Method.Put, "SubtractNumber", $"/api/v{{apiVersion}}/Assets/{{id}}/Subtract", userInfo);

            return new ApiResponse<Asset>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                JsonConvert.DeserializeObject<Asset>(response.Content)
                );
        }

        /// <summary>
        /// Sends the asset's fields as form parameters rather than a JSON body, together with an
        /// optional file. asset must not be null, since asset.Id is read before any check.
        /// </summary>
        public async System.Threading.Tasks.Task<ApiResponse<Asset>> Update(UserInfo userInfo, UpdateAssetViewModel asset, System.IO.FileStream _file = null)
        {
            // verify the required parameter 'id' is set
            if (asset.Id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling AssetsApi->Update");
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AssetsApi->Update");

            ClearParams();
            // asset.Id goes into both the {id} path placeholder and the form field Id, so the URL
            // and the form always carry the same value.
            if (asset.Id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(asset.Id)); // path parameter
            if (asset.Id != null) FormParams.Add("Id", Configuration.ApiClient.ParameterToString(asset.Id)); // form parameter
            if (asset.Name != null) FormParams.Add("Name", Configuration.ApiClient.ParameterToString(asset.Name)); // form parameter
            if (asset.Type != null) FormParams.Add("Type", Configuration.ApiClient.ParameterToString(asset.Type)); // form parameter
            // Each optional member is added only when non-null, so a null member is absent from
            // the form rather than sent empty.
            if (asset.TextValue != null) FormParams.Add("TextValue", Configuration.ApiClient.ParameterToString(asset.TextValue)); // form parameter
            if (asset.NumberValue != null) FormParams.Add("NumberValue", Configuration.ApiClient.ParameterToString(asset.NumberValue)); // form parameter
            if (asset.JsonValue != null) FormParams.Add("JsonValue", Configuration.ApiClient.ParameterToString(asset.JsonValue)); // form parameter
            if (asset.FileId != null) FormParams.Add("FileId", Configuration.ApiClient.ParameterToString(asset.FileId)); // form parameter
            // The FileParams key is the FileStream's Name, which is the path of the opened file,
            // while the form field name is fixed as File. One call carries at most one file.
            if (_file != null) FileParams.Add(_file.Name, Configuration.ApiClient.ParameterToFile("File", _file));

            // make the HTTP request
            var response = await this.MakeRequest(RestSharp.Method.Put, "Update", $"/api/v{{apiVersion}}/Assets/{{id}}", userInfo);

            return new ApiResponse<Asset>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                JsonConvert.DeserializeObject<Asset>(response.Content)
                );
        }

        /// <summary>
        /// Posts a new asset built from form fields. Unlike Update, there is no id to check and
        /// none is sent. A null body raises NullReferenceException at body.Name, and the payload is
        /// parsed as GlobalAssetViewModel, the same type as the input.
        /// </summary>
        public async System.Threading.Tasks.Task<ApiResponse<GlobalAssetViewModel>> Create(UserInfo userInfo, GlobalAssetViewModel body)
        {
            // verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AssetsApi->Create");

            ClearParams();
            if (body.Name != null) FormParams.Add("Name", Configuration.ApiClient.ParameterToString(body.Name)); // form parameter
            if (body.Type != null) FormParams.Add("Type", Configuration.ApiClient.ParameterToString(body.Type));
            if (body.JsonValue != null) FormParams.Add("JsonValue", Configuration.ApiClient.ParameterToString(body.JsonValue));
            if (body.NumberValue != null) FormParams.Add("NumberValue", Configuration.ApiClient.ParameterToString(body.NumberValue));
            if (body.TextValue != null) FormParams.Add("TextValue", Configuration.ApiClient.ParameterToString(body.TextValue));
            // When present, the file is keyed by its own Name and sent under the form field File,
            // as in Update.
            if (body.File != null) FileParams.Add(body.File.Name, Configuration.ApiClient.ParameterToFile("File", body.File));

            // make the HTTP request
            var response = await this.MakeRequest(RestSharp.Method.Post, "Create", $"/api/v{{apiVersion}}/Assets", userInfo);

            return new ApiResponse<GlobalAssetViewModel>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                JsonConvert.DeserializeObject<GlobalAssetViewModel>(response.Content)
                );
        }

        public async System.Threading.Tasks.Task<ApiResponse<FileResponseViewModel>> ExportFile(UserInfo userInfo, String id, String driveName = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling AssetsApi->ExportFile");
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling AssetsApi->ExportFile");

            ClearParams();
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter
            // driveName is optional and is left out of the query when null.
            if (driveName != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "driveName", driveName)); // query parameter

            // make the HTTP request
            var response = await this.MakeRequest(RestSharp.Method.Get, "ExportFile", $"/api/v{{apiVersion}}/Assets/{{id}}/Export", userInfo);

            // The response is passed whole to GetFileResponse instead of JsonConvert, so this is
            // the one method here whose payload is not parsed as JSON in this class.
            var fileResponse = GetFileResponse(response);
            return new ApiResponse<FileResponseViewModel>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                fileResponse);
        }
    }
}

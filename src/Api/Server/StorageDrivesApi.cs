using System;
using RestSharp;
using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Storage;
using Newtonsoft.Json;
using System.Linq;
using System.Net;

namespace RenlaTo.Platform.SDK.Api.Server
{
    /// <summary>
    /// Client for storage drive lookups. Both calls return the server's StorageDrive entity as
    /// deserialized JSON.
    /// </summary>
    public class StorageDrivesApi : BaseApi
    {
        public StorageDrivesApi(String basePath, String accessToken, bool verifySSLCertificate, Cookie sessionCookieParam) : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam) { }

        /// <summary>
        /// Returns the default drive.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <returns>StorageDrive DB Entity</returns>
        public async System.Threading.Tasks.Task<ApiResponse<StorageDrive>> GetDefaultDrive(UserInfo userInfo)
        {
            // verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling DrivesApi->GetDefaultDrive");

            // Clears parameters left by a previous call before this one builds its request.
            ClearParams();
            // Takes no parameters besides the API version, so only {apiVersion} needs a value.
            var path_ = "/api/v{apiVersion}/Storage/Drives/GetDefaultDrive";

            // make the HTTP request
            var response = await MakeRequest(
                Method.Get,
                "GetDefaultDrive",
                path_,
                userInfo);

            // Deserialized without checking the status code. An empty body yields a null
            // StorageDrive.
            return new ApiResponse<StorageDrive>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                JsonConvert.DeserializeObject<StorageDrive>(response.Content));
        }

        /// <summary>
        /// Returns the storage drive matching the name parameter.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="driveName">(required)</param>
        /// <returns>StorageDrive DB entity</returns>
        public async System.Threading.Tasks.Task<ApiResponse<StorageDrive>> GetDriveByName(UserInfo userInfo, string driveName)
        {
            // verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling DrivesApi->GetDriveByName");

            ClearParams();

            // driveName is not checked for null. When it is null, nothing is supplied for the
            // {driveName} segment.
            if (driveName != null) PathParams.Add("driveName", Configuration.ApiClient.ParameterToString(driveName));
            var path_ = "api/v{apiVersion}/Storage/Drives/DriveDetailsByName/{driveName}";

            // make the HTTP request
            var response = await MakeRequest(
                Method.Get,
                "GetDriveByName",
                path_,
                userInfo);

            return new ApiResponse<StorageDrive>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                JsonConvert.DeserializeObject<StorageDrive>(response.Content));
        }
    }
}

using System;
using System.IO;
using System.Linq;
using RestSharp;
using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.General.Entity;
using RenlaTo.Platform.SDK.Model.Server.Storage;
using Newtonsoft.Json;
using System.Net;

namespace RenlaTo.Platform.SDK.Api.Server
{
    /// <summary>
    /// Client for files and folders on a storage drive. Drive and file ids travel as path segments,
    /// and the storage path travels as a query value.
    /// </summary>
    public class StorageFilesApi : BaseApi
    {
        public StorageFilesApi(String basePath, String accessToken, bool verifySSLCertificate, Cookie sessionCookieParam) : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam) { }

        /// <summary>
        /// Get File or Folder
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The identifier.</param>
        /// <param name="driveId">The drive identifier.</param>
        /// <returns>FileFolderViewModel</returns>
        public async System.Threading.Tasks.Task<ApiResponse<FileFolderViewModel>> GetFileFolder(UserInfo userInfo, string id, string driveId = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling FilesApi->GetFileFolder");
            // verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling FilesApi->GetFileFolder");

            ClearParams();

            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id));
            // driveId is optional in the signature, but the route always holds {driveId}. When it
            // is null, that segment gets no value.
            if (driveId != null) PathParams.Add("driveId", Configuration.ApiClient.ParameterToString(driveId));
            var path_ = "/api/v{apiVersion}/Storage/Drives/{driveId}/Files/{id}";

            var response = await MakeRequest(
                Method.Get,
                "GetFileFolder",
                path_,
                userInfo);

            // The endpoint answers with a paginated list even for one id. Only the first item is
            // kept, so an empty Items list gives null data.
            var data = JsonConvert.DeserializeObject<PaginatedList<FileFolderViewModel>>(response.Content).Items.FirstOrDefault();

            return new ApiResponse<FileFolderViewModel>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), data);
        }

        /// <summary>
        /// Get file or folder by storagePath
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="driveName">(required)</param>
        /// <param name="storagePath">(optional)</param>
        /// <returns>FileFolderViewModel</returns>
        public async System.Threading.Tasks.Task<ApiResponse<FileFolderViewModel>> GetFileByStoragePath(UserInfo userInfo, string driveName, string storagePath)
        {
            // verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling FilesApi->GetFileByStoragePath");

            ClearParams();

            if (driveName != null) PathParams.Add("driveName", Configuration.ApiClient.ParameterToString(driveName));
            // The storage path goes in the query string as 'path'. For example, storagePath
            // "Reports/a.pdf" adds path=Reports/a.pdf before URL encoding.
            if (storagePath != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "path", storagePath));
            var path_ = "/api/v{apiVersion}/Storage/Drives/Details/{driveName}";

            var response = await MakeRequest(
                Method.Get,
                "GetFileByStoragePath",
                path_,
                userInfo);

            var data = JsonConvert.DeserializeObject<PaginatedList<FileFolderViewModel>>(response.Content).Items.FirstOrDefault();

            return new ApiResponse<FileFolderViewModel>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), data);
        }

        /// <summary>
        /// Upload file to storage drive
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="driveId">The drive identifier.</param>
        /// <param name="serverStoragePath">The server storage path.</param>
        /// <param name="_file">The file.</param>
        public async System.Threading.Tasks.Task UploadFile(UserInfo userInfo, string driveId, string serverStoragePath, FileStream _file)
        {
            // Only the API version is checked here. driveId, the storage path and the file may all
            // be missing.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling StorageFilesApi->UploadFile");

            ClearParams();

            // IsNullOrEmpty is used here, so an empty driveId or storage path is left out just as
            // null is.
            if (string.IsNullOrEmpty(driveId) == false) PathParams.Add("driveId", Configuration.ApiClient.ParameterToString(driveId));
            if (string.IsNullOrEmpty(serverStoragePath) == false) FormParams.Add("StoragePath", Configuration.ApiClient.ParameterToString(serverStoragePath));
            // The file is keyed by the stream's Name, which for a FileStream is its path, and sent
            // under the multipart field 'Files'. A null stream sends no file.
            if (_file != null) FileParams.Add(_file.Name, Configuration.ApiClient.ParameterToFile("Files", _file));

            var path_ = "/api/v{apiVersion}/Storage/Drives/{driveId}/Files";

            // make the HTTP request
            await MakeRequest(
                Method.Post,
                "Upload",
                path_,
                userInfo);
        }

        /// <summary>
        /// Downloads a file from the storage drive
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The identifier.</param>
        /// <param name="driveId">The drive identifier.</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ApiResponse<FileResponseViewModel>> DownloadFile(UserInfo userInfo, string driveId, string id)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling StorageFilesApi->ExportFile");
            // verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling StorageFilesApi->ExportFile");

            ClearParams();

            // id is checked above but driveId is not, so a null driveId leaves {driveId} unfilled.
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id));
            if (driveId != null) PathParams.Add("driveId", Configuration.ApiClient.ParameterToString(driveId));
            var path_ = "/api/v{apiVersion}/Storage/Drives/{driveId}/Files/{id}/Download";

            // make the HTTP request
            var response = await MakeRequest(
                Method.Get,
                "ExportFile",
                path_,
                userInfo);

            // The body goes to GetFileResponse and is not parsed as JSON, since this endpoint
            // returns file content.
            return new ApiResponse<FileResponseViewModel>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                GetFileResponse(response));
        }
    }
}

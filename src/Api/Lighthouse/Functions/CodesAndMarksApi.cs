using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.General.Entity;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.OCR.CodesAndMarks;
using Newtonsoft.Json;
using System.Net;
using RestSharp;
using RenlaTo.Platform.SDK.Model.Server.Storage;

namespace RenlaTo.Platform.SDK.Api.Lighthouse.Functions
{
    /// <summary>
    /// Client for the hosted code and mark functions. These routes use a fixed v1 and never read
    /// userInfo.ApiVersion, so it is not checked here.
    /// </summary>
    public class CodesAndMarksApi : BaseApi
    {
        public CodesAndMarksApi(String basePath, String accessToken, bool verifySSLCertificate, Cookie sessionCookieParam) : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam)
        {
            // Every call from this class sends form data or files, so the content type is set once
            // for all of them.
            HttpContentTypes = new[] { "multipart/form-data" };
        }

        /// <summary>
        /// Creates a QR code image from the data that is sent
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="dataJson">JSON content holding the data to encode</param>
        /// <returns>Image/File</returns>
        public async System.Threading.Tasks.Task<ApiResponse<FileResponseViewModel>> CreateQRCode(UserInfo userInfo, string dataJson)
        {
            // verify the required parameter 'dataJson' is set
            if (dataJson == null)
                throw new ApiException(400, "Missing required parameter 'coordinateJson' when calling QRCodesAndBarcodesApi->CreateQRCode");

            ClearParams();
            // dataJson is sent as raw text in the 'jsonSchemaContent' form field. It is not parsed
            // or validated before sending.
            if (dataJson != null) FormParams.Add("jsonSchemaContent", Configuration.ApiClient.ParameterToString(dataJson));

            var path_ = "/api/v1/Run/createqrcode";

            // make the HTTP request
            var response = await MakeRequest(
                Method.Post,
                "CreateQRCode",
                path_,
                userInfo);

            // The body is taken as the image bytes. The name carries the local time to the second
            // as 14 digits, so two calls within one second get the same name.
            var data = GetFileResponseFromByteArray(response.Content, "QR Code " + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".png");

            // No headers are passed on, unlike the storage and schedule calls.
            return new ApiResponse<FileResponseViewModel>((int)response.StatusCode, null, data);
        }

        /// <summary>
        /// Reads a 1D and 2D barcode from an image
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="file">The image</param>
        /// <returns>ReadBarcodeResponseViewModel</returns>
        public async System.Threading.Tasks.Task<ApiResponse<ReadBarcodeResponseViewModel>> ReadBarcode(UserInfo userInfo, FileStream file)
        {
            // verify the required parameter 'file' is set
            if (file == null)
                throw new ApiException(400, "Missing required parameter 'coordinateJson' when calling QRCodesAndBarcodesApi->ReadBarcode");

            ClearParams();
            // The single stream is wrapped in a list and sent under the 'files' field.
            AddFileParams(new List<FileStream>() { file }, "files");

            var path_ = "/api/v1/Run/barcode";

            // make the HTTP request
            var response = await MakeRequest(
                Method.Post,
                "ReadBarcode",
                path_,
                userInfo);

            var data = JsonConvert.DeserializeObject<ReadBarcodeResponseViewModel>(response.Content);

            return new ApiResponse<ReadBarcodeResponseViewModel>((int)response.StatusCode, null, data);
        }

        /// <summary>
        /// Reads MICR (Magnetic Ink Character Recognition) data off of an image
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="file">The image</param>
        /// <returns>ReadMICRResponseViewModel</returns>
        public async System.Threading.Tasks.Task<ApiResponse<ReadMICRResponseViewModel>> ReadMICR(UserInfo userInfo, FileStream file)
        {
            // verify the required parameter 'file' is set
            if (file == null)
                throw new ApiException(400, "Missing required parameter 'coordinateJson' when calling QRCodesAndBarcodesApi->ReadMICR");

            ClearParams();
            // Same upload shape as ReadBarcode: one stream under 'files'.
            AddFileParams(new List<FileStream>() { file }, "files");

            var path_ = "/api/v1/Run/micr";

            // make the HTTP request
            var response = await MakeRequest(
                Method.Post,
                "ReadMICR",
                path_,
                userInfo);

            var data = JsonConvert.DeserializeObject<ReadMICRResponseViewModel>(response.Content);

            return new ApiResponse<ReadMICRResponseViewModel>((int)response.StatusCode, null, data);
        }
    }
}

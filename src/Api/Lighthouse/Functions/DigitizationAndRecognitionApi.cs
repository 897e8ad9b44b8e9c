/*
 * Sends one image to the shape-detection endpoint and returns the detected shape coordinates
 * together with a returned image wrapped as a file. DetectShapes clears the request parameters it
 * shares with BaseApi, attaches the stream as a multipart file, posts it, then splits the JSON
 * reply into coordinates and image bytes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.General.Entity;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.ImageAndObjectRecognition;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;
using Newtonsoft.Json;
using System.Net;
using RestSharp;

namespace RenlaTo.Platform.SDK.Api.Lighthouse.Functions
{
    public class DigitizationAndRecognitionApi : BaseApi
    {
        public DigitizationAndRecognitionApi(String basePath, String accessToken, bool verifySSLCertificate, Cookie sessionCookieParam) : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam) { }

        /// <summary>
        /// method To Detect Shape
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="file">The image file</param>
        /// <returns>Image And  Shape Coordinates</returns>
        public async System.Threading.Tasks.Task<ApiResponse<ImageRecognitionResponseViewModel>> DetectShapes(UserInfo userInfo, FileStream file)
        {
            // verify the required parameter 'file' is set
            if (file == null)
                throw new ApiException(400, "Missing required parameter 'file' when calling DigitizationAndRecognition->DetectShapes");

            // ClearParams must run first because the parameter collections live on the instance
            // and would otherwise still hold values from an earlier call on this object.
            ClearParams();
            AddFileParams(new List<FileStream>() { file }, "files");

            var path_ = "/api/v1/Run/shape-detection";

            // make the HTTP request
            var response = await MakeRequest(
                Method.Post,
                "DetectShapes",
                path_,
                userInfo);

            var data = JsonConvert.DeserializeObject<ImageCoordinateResponseViewModel>(response.Content);

            // The file name takes the local time to the second, so a call at 14:05:09 ends in
            // "140509.png", and two calls within one second get the same name.
            var imageCoordinateResponse = new ImageRecognitionResponseViewModel()
            {
                Coordinates = data.Coordinates,
                FileInfo = GetFileResponseFromByteArray(data.Image, "Shape Detection " + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".png")
            };

            // Headers are passed as null here, unlike the server APIs, which group the response
            // headers.
            return new ApiResponse<ImageRecognitionResponseViewModel>((int)response.StatusCode, null, imageCoordinateResponse);
        }
    }
}

using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.ImageAndObjectRecognition;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using RenlaTo.Platform.SDK.Api.General;
using Newtonsoft.Json;

namespace RenlaTo.Platform.SDK.Api.Lighthouse.Functions
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class ImageAndObjectRecognitionApi : BaseApi
    {
        /// <summary>
        /// All connection settings are handed to BaseApi. This class only adds the request shapes
        /// of the image functions.
        /// </summary>
        public ImageAndObjectRecognitionApi(String basePath, String accessToken, bool verifySSLCertificate, Cookie sessionCookieParam)
            : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam) { }

        /// <summary>
        /// This function tells the service how to Detect Faces
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">Model to store auth info</param>
        /// <param name="file">Image file to process</param>
        /// <returns>ApiResponse of ImageRecognitionResponseViewModel</returns>
        public async Task<ApiResponse<ImageRecognitionResponseViewModel>> DetectFaces(UserInfo userInfo, FileStream file)
        {
            // verify the required parameter 'file' is set
            if (file == null)
                throw new ApiException(400, "Missing required parameter 'coordinateJson' when calling ImageAndObjectRecognition->DetectFaces");

            // Parameters are kept on the instance, so they are cleared first. Otherwise form or
            // file parameters from an earlier call would be sent again.
            ClearParams();
            // The image is sent under the form name "files", wrapped in a one-item list.
            AddFileParams(new List<FileStream> { file }, "files");                               

            var path = "/api/v1/Run/facedetection";

            // No query or extra arguments are sent. userInfo carries the caller's auth info.
            RestResponse resp = await MakeRequest(Method.Post, "DetectFaces", path, userInfo, null, null, null, null, null);
            
            // The reply holds both the found coordinates and the processed image as bytes.
            var detectFaceResult = JsonConvert.DeserializeObject<ImageCoordinateResponseViewModel>(resp.Content);

            // The file name ends in the local time to the second, for example "...153045.png" for
            // 15:30:45. Two calls in the same second therefore get the same name.
            var response = new ImageRecognitionResponseViewModel() { Coordinates = detectFaceResult.Coordinates, FileInfo = GetFileResponseFromByteArray(detectFaceResult.Image, "Face Detection " + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png") };
            // Response headers are not passed on. Only the status code and the built model reach
            // the caller.
            return new ApiResponse<ImageRecognitionResponseViewModel>((int)resp.StatusCode, null, response);
        }
        /// <summary>
        /// This function tells the service how to Redact Faces
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">Model to store auth info</param>
        /// <param name="file">Image file to process</param>
        /// <returns>ApiResponse of ImageRecognitionResponseViewModel</returns>
        public async Task<ApiResponse<ImageRecognitionResponseViewModel>> RedactFaces(UserInfo userInfo, FileStream file)
        {
            // verify the required parameter 'file' is set
            if (file == null)
                throw new ApiException(400, "Missing required parameter 'coordinateJson' when calling ImageAndObjectRecognition->RedactFaces");

            ClearParams();
            AddFileParams(new List<FileStream> { file }, "files");
                
           // The request shape is the same as in DetectFaces and only this route differs. The
           // image that comes back has the faces blurred.
           var path = "/api/v1/Run/faceblur";
            
            RestResponse resp = await MakeRequest(Method.Post, "RedactFaces", path, userInfo, null, null, null, null, null);

            var redactFacesResult = JsonConvert.DeserializeObject<ImageCoordinateResponseViewModel>(resp.Content);

            var response = new ImageRecognitionResponseViewModel() { Coordinates = redactFacesResult.Coordinates, FileInfo = GetFileResponseFromByteArray(redactFacesResult.Image, "Face Redaction " + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png") };
            return new ApiResponse<ImageRecognitionResponseViewModel>((int)resp.StatusCode, null, response);
            
        }
        /// <summary>
        /// This function tells the service how to Detect Objects
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">Model to store auth info</param>
        /// <param name="file">Image file to process</param>
        /// <returns>ApiResponse of ObjectRecognitionResponseViewModel</returns>
        public async Task<ApiResponse<ObjectRecognitionResponseViewModel>> DetectObjects(UserInfo userInfo, FileStream file)
        {
            // verify the required parameter 'file' is set
            if (file == null)
                throw new ApiException(400, "Missing required parameter 'file' when calling ImageAndObjectRecognition->DetectObjects");

            ClearParams();
            AddFileParams(new List<FileStream> { file }, "files");
            
            // This route returns a Result field instead of Coordinates, so the reply is read into
            // a different model.
            var path = "/api/v1/Run/object_detection";

            RestResponse resp = await MakeRequest(Method.Post, "Detect Objects", path, userInfo, null, null, null, null, null);
            
            var result = JsonConvert.DeserializeObject<ObjectCoordinateResponseViewModel>(resp.Content);

            // The stamped file name follows the same pattern as in DetectFaces, with the prefix
            // "Object Recognition".
            var response = new ObjectRecognitionResponseViewModel() { Result = result.Result, FileInfo = GetFileResponseFromByteArray(result.Image, "Object Recognition " + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png") };
            return new ApiResponse<ObjectRecognitionResponseViewModel>((int)resp.StatusCode, null, response);
        }
        /// <summary>
        /// This function tells the service how to Classify Objects in an Image
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">Model to store auth info</param>
        /// <param name="imageInfoJson">JSON content with the image info for ClassifyObjectsInImage</param>
        /// <returns>ApiResponse of ClassificationResponseViewModel</returns>
        public async Task<ApiResponse<ClassificationResponseViewModel>> ClassifyObjectsInImage(UserInfo userInfo, string imageInfoJson)
        {
            // verify the required parameter 'imageInfoJson' is set
            if (imageInfoJson == null)
                throw new ApiException(400, "Missing required parameter 'imageInfoJson' when calling ImageAndObjectRecognition->ClassifyObjectsInImage");

            // No file is uploaded here. The image info travels as a JSON string in the form field
            // "jsonSchemaContent".
            ClearParams();
            if (imageInfoJson != null)
                FormParams.Add("jsonSchemaContent", Configuration.ApiClient.ParameterToString(imageInfoJson)); // form parameter

            var path = "/api/v1/Run/image_classification_base64";

            RestResponse resp = await MakeRequest(Method.Post, "Classify Objects in Image", path, userInfo, null, null, null, null, null);
            // The reply is returned as deserialized, with no image file built from it.
            var response = JsonConvert.DeserializeObject<ClassificationResponseViewModel>(resp.Content);
            return new ApiResponse<ClassificationResponseViewModel>((int)resp.StatusCode, null, response);
        }
        /// <summary>
        /// This function tells the service how to Describe Image
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">Model to store auth info</param>
        /// <param name="file">Image file to process</param>
        /// <returns>ApiResponse of string</returns>
        public async Task<ApiResponse<string>> DescribeImage(UserInfo userInfo, FileStream file)
        {
            // verify the required parameter 'file' is set
            if (file == null)
                throw new ApiException(400, "Missing required parameter 'coordinateJson' when calling ImageAndObjectRecognition->DescribeImage");

            ClearParams();
            // This is the same single-file upload under "files" as in DetectFaces.
            AddFileParams(new List<FileStream> { file }, "files");
                
            var path = "/api/v1/Run/image_caption";

            RestResponse resp = await MakeRequest(Method.Post, "DescribeImage", path, userInfo, null, null, null, null, null);
            var response = JsonConvert.DeserializeObject<TextViewModel>(resp.Content);
            // Only the Text field is returned. It is null when the body deserializes to null.
            return new ApiResponse<string>((int)resp.StatusCode, null, response?.Text);
        }
    }
}

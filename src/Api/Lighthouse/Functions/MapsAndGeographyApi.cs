using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.ImageAndObjectRecognition;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.MapsAndGeography;
using RestSharp;
using System;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace RenlaTo.Platform.SDK.Api.Lighthouse.Functions
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class MapsAndGeographyApi : BaseApi
    {
        /// <summary>
        /// All connection settings are handed to BaseApi. This class only adds the geocoding
        /// request shapes.
        /// </summary>
        public MapsAndGeographyApi(String basePath, String accessToken, bool verifySSLCertificate, Cookie sessionCookieParam)
            : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam) { }

        /// <summary>
        /// This function is to Get Address From Coordinates
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">Model to store auth info</param>
        /// <param name="coordinateJson">JSON content with the coordinates for GetAddressFromCoordinates</param>
        /// <returns>ApiResponse of string</returns>
        public async Task<ApiResponse<string>> GetAddressFromCoordinates(UserInfo userInfo, string coordinateJson)
        {
            // verify the required parameter 'coordinateJson' is set
            if (coordinateJson == null)
                throw new ApiException(400, "Missing required parameter 'coordinateJson' when calling MapsAndGeographyApi->GetAddressFromCoordinates");

            // Parameters are kept on the instance and cleared first, so nothing from an earlier
            // call is sent again.
            ClearParams();
            // The coordinates go as a JSON string in the form field "jsonSchemaContent".
            if (coordinateJson != null)
                FormParams.Add("jsonSchemaContent", Configuration.ApiClient.ParameterToString(coordinateJson)); // form parameter

            
            // The route is used exactly as spelled here and must match the server's route.
            var path = "/api/v1/Run/gecode2address";

            RestResponse resp = await MakeRequest(Method.Post, "GetAddressFromCoordinates", path, userInfo, null, null, null, null, null);
            var response = JsonConvert.DeserializeObject<TextViewModel>(resp.Content);
            
            // Only the Text field is returned. It is null when the body deserializes to null.
            return new ApiResponse<string>((int)resp.StatusCode, null, response?.Text);
        }
        /// <summary>
        /// This function is to Get Coordinates From Address
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">Model to store auth info</param>
        /// <param name="addressJson">JSON content with the address for GetCoordinatesFromAddress</param>
        /// <returns>ApiResponse of GetCoordinateViewModel</returns>
        public async Task<ApiResponse<GetCoordinateViewModel>> GetCoordinatesFromAddress(UserInfo userInfo, string addressJson)
        {
            // verify the required parameter 'addressJson' is set
            if (addressJson == null)
                throw new ApiException(400, "Missing required parameter 'coordinateJson' when calling MapsAndGeographyApi->GetCoordinatesFromAddress");

            // This uses the same reset and form field as GetAddressFromCoordinates. Only the route
            // and the reply model differ.
            ClearParams();
            if (addressJson != null)
                FormParams.Add("jsonSchemaContent", Configuration.ApiClient.ParameterToString(addressJson)); // form parameter
            
            var path = "/api/v1/Run/address2gecode";

            RestResponse resp = await MakeRequest(Method.Post, "GetCoordinatesFromAddress", path, userInfo, null, null, null, null, null);
            // Unlike the reverse lookup, the whole coordinate model is returned, not a single text
            // field.
            var response = JsonConvert.DeserializeObject<GetCoordinateViewModel>(resp.Content);
            return new ApiResponse<GetCoordinateViewModel>((int)resp.StatusCode, null, response);
        }
    }
}

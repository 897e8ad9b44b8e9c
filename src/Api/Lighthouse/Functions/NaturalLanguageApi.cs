using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.NaturalLanguage;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;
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
    public class NaturalLanguageApi : BaseApi
    {
        /// <summary>
        /// All connection settings are handed to BaseApi. This class only adds the text function
        /// request shapes.
        /// </summary>
        public NaturalLanguageApi(String basePath, String accessToken, bool verifySSLCertificate, Cookie sessionCookieParam)
            : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam) { }

        /// <summary>
        /// This function tells the service how to SummarizeText
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">Model to store auth info</param>
        /// <param name="textJson">JSON content with the text for SummarizeText</param>
        /// <returns>ApiResponse of string</returns>
        public async Task<ApiResponse<string>> SummarizeText(UserInfo userInfo, string textJson)
        {
            // verify the required parameter 'textJson' is set
            if (textJson == null)
                throw new ApiException(400, "Missing required parameter 'textJson' when calling NaturalLanguageApi->SummarizeText");

            // Parameters are kept on the instance and cleared first, so nothing from an earlier
            // call is sent again.
            ClearParams();
            // All four text functions send their input as a JSON string in the same form field,
            // "jsonSchemaContent". Only the route and the reply model change.
            if (textJson != null)
                FormParams.Add("jsonSchemaContent", Configuration.ApiClient.ParameterToString(textJson)); // form parameter

            
            var path = "/api/v1/Run/textsummarizer";

            // userInfo carries the caller's auth info. No query or extra arguments are sent.
            RestResponse resp = await MakeRequest(Method.Post, "SummarizeText", path, userInfo, null, null, null, null, null);
            var response = JsonConvert.DeserializeObject<SummaryViewModel>(resp.Content);
            
            // Only the Summary field is returned. It is null when the body deserializes to null.
            return new ApiResponse<string>((int)resp.StatusCode, null, response?.Summary);
        }
        /// <summary>
        /// This function tells the service how to AnalyzeSentiments
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">Model to store auth info</param>
        /// <param name="textJson">JSON content with the text for AnalyzeSentiments</param>
        /// <returns>ApiResponse of SentimentAnalysisResponseViewModel</returns>
        public async Task<ApiResponse<SentimentAnalysisResponseViewModel>> AnalyzeSentiments(UserInfo userInfo, string textJson)
        {
            // verify the required parameter 'textJson' is set
            if (textJson == null)
                throw new ApiException(400, "Missing required parameter 'textJson' when calling NaturalLanguageApi->AnalyzeSentiments");

            // This uses the same reset and form field as SummarizeText.
            ClearParams();
            if (textJson != null)
                FormParams.Add("jsonSchemaContent", Configuration.ApiClient.ParameterToString(textJson)); // form parameter

            
            var path = "/api/v1/Run/text-sentiment";

            RestResponse resp = await MakeRequest(Method.Post, "AnalyzeSentiments", path, userInfo, null, null, null, null, null);
            // The whole sentiment model is returned as deserialized, with no field picked out.
            var response = JsonConvert.DeserializeObject<SentimentAnalysisResponseViewModel>(resp.Content);
            return new ApiResponse<SentimentAnalysisResponseViewModel>((int)resp.StatusCode, null, response);
        }
        /// <summary>
        /// This function tells the service how to Analyze Emotion
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">Model to store auth info</param>
        /// <param name="textJson">JSON content with the text for AnalyzeEmotion</param>
        /// <returns>ApiResponse of EmotionAnalysisResponseViewModel</returns>
        public async Task<ApiResponse<EmotionAnalysisResponseViewModel>> AnalyzeEmotion(UserInfo userInfo, string textJson)
        {
                        // verify the required parameter 'textJson' is set
            if (textJson == null)
                throw new ApiException(400, "Missing required parameter 'textJson' when calling NaturalLanguageApi->AnalyzeEmotion");

            // This uses the same reset and form field as SummarizeText.
            ClearParams();
            if (textJson != null)
                FormParams.Add("jsonSchemaContent", Configuration.ApiClient.ParameterToString(textJson)); // form parameter

            
            var path = "/api/v1/Run/emotion";

            RestResponse resp = await MakeRequest(Method.Post, "AnalyzeEmotion", path, userInfo, null, null, null, null, null);
            // The emotion reply is returned as deserialized.
            var response = JsonConvert.DeserializeObject<EmotionAnalysisResponseViewModel>(resp.Content);
            return new ApiResponse<EmotionAnalysisResponseViewModel>((int)resp.StatusCode, null, response);
        }
        /// <summary>
        /// This function tells the service how to Classify Text
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">Model to store auth info</param>
        /// <param name="textInfoJson">JSON content with the text info for ClassifyText</param>
        /// <returns>ApiResponse of ClassificationResponseViewModel</returns>
        public async Task<ApiResponse<ClassificationResponseViewModel>> ClassifyText(UserInfo userInfo, string textInfoJson)
        {
            // verify the required parameter 'textInfoJson' is set
            if (textInfoJson == null)
                throw new ApiException(400, "Missing required parameter 'textInfoJson' when calling NaturalLanguageApi->ClassifyText");

            // This uses the same reset and form field as SummarizeText.
            ClearParams();
            if (textInfoJson != null)
                FormParams.Add("jsonSchemaContent", Configuration.ApiClient.ParameterToString(textInfoJson)); // form parameter

            
            var path = "/api/v1/Run/text_classification";

            RestResponse resp = await MakeRequest(Method.Post, "ClassifyText", path, userInfo, null, null, null, null, null);
            // The reply uses the same ClassificationResponseViewModel as image classification.
            var response = JsonConvert.DeserializeObject<ClassificationResponseViewModel>(resp.Content);
            return new ApiResponse<ClassificationResponseViewModel>((int)resp.StatusCode, null, response);
        }
    }
}

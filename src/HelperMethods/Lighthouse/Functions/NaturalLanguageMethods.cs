/*
 * Wraps four natural-language service calls (summary, sentiment, emotion and classification) as
 * static methods that block until the service answers. Each method builds a fresh
 * NaturalLanguageApi from the caller's UserInfo, serializes its input model to JSON, serializes
 * that JSON string a second time, and returns the response's Data. When the error code is "401",
 * the method refreshes the token through AuthManager.Instance and calls itself again, tracking the
 * attempt in count. Every other failure is rethrown as an InvalidOperationException. No state is
 * kept here; only the passed UserInfo and AuthManager.Instance are shared between calls.
 */
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Api.Lighthouse.Functions;
using RenlaTo.Platform.SDK.HelperMethods.General;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.NaturalLanguage;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;
using System;
using System.Linq;
using RenlaTo.Platform.SDK.Utilities;

namespace RenlaTo.Platform.SDK.HelperMethods.Lighthouse.Functions
{
    /// <summary>
    /// Holds only static methods and caches nothing, so every call builds its own API client.
    /// </summary>
    public class NaturalLanguageMethods
    {
        /// <summary>
        /// count is the number of token refreshes already tried for this request; callers leave it
        /// at 0, and only the retry path below passes a higher value.
        /// </summary>
        public static string SummarizeText(UserInfo userInfo, string longText, int count = 0)
        {
            // Built before the try, so a failure here skips the 401 handling; each retry builds a
            // new client from userInfo as it is at that moment.
            var natLangApi = GetApiInstance(userInfo);
            try
            {
                var inputData = JsonConvert.SerializeObject(new TextViewModel(){
                    Text = longText
                });
                // Serializing the JSON text again makes the request body a JSON string literal
                // holding the escaped object, not the object itself.
                var requestParam = JsonConvert.SerializeObject(inputData);
                // Blocks on the task, so a failed request surfaces here as an AggregateException
                // that wraps the real error, which the catch below unpacks.
                return natLangApi.SummarizeText(userInfo, requestParam).Result.Data;
            }
            catch (Exception e)
            {
                var errorCode = UtilityMethods.GetErrorCode(e);
                // Allows two refresh-and-retry rounds: count 0 becomes 1, then 1 becomes 2, and a
                // third 401 at count 2 falls to the branches below, so at most three requests are
                // sent.
                if ((errorCode == "401") && (count < 2))
                {
                    // The token is refreshed before recursing so that the recursive call's
                    // GetApiInstance reads userInfo after the refresh.
                    AuthManager.Instance.GetAuthMethods(userInfo, false).RefreshToken(userInfo);
                    count += 1;
                    return SummarizeText(userInfo, longText, count);
                }
                else if (!(e is AggregateException))
                {
                    // Reached when the exception is not an AggregateException; the method name is
                    // prefixed so the message names the failing call.
                    throw new InvalidOperationException("Exception when calling NaturalLanguageApi.SummarizeText: " + e.Message);
                }
                else
                {
                    // When a wrapped failure's inner message flags invalid arguments, the
                    // service's own error text is extracted instead of the raw inner message.
                    if (e.InnerException != null && e.InnerException.Message.Contains("Invalid arguments to the API"))
                        throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(e));

                    // Only the inner exception's message is kept; its type and stack trace are
                    // dropped.
                    throw new InvalidOperationException(e.InnerException?.Message);
                }
            }
        }

        /// <summary>
        /// Follows the same flow as SummarizeText, returning the sentiment result from the response
        /// Data.
        /// </summary>
        public static SentimentAnalysisResponseViewModel AnalyzeSentiments(UserInfo userInfo, string text, int count = 0)
        {
            var natLangApi = GetApiInstance(userInfo);
            try
            {
                var inputData = JsonConvert.SerializeObject(new TextViewModel()
                {
                    Text = text
                });
                var requestParam = JsonConvert.SerializeObject(inputData);
                return natLangApi.AnalyzeSentiments(userInfo, requestParam).Result.Data;
            }
            catch (Exception e)
            {
                var errorCode = UtilityMethods.GetErrorCode(e);
                if ((errorCode == "401") && (count < 2))
                {
                    AuthManager.Instance.GetAuthMethods(userInfo, false).RefreshToken(userInfo);
                    count += 1;
                    return AnalyzeSentiments(userInfo, text, count);
                }
                else if (!(e is AggregateException))
                {
                    throw new InvalidOperationException("Exception when calling NaturalLanguageApi.AnalyzeSentiments: " + e.Message);
                }
                else
                {
                    if (e.InnerException != null && e.InnerException.Message.Contains("Invalid arguments to the API"))
                        throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(e));

                    throw new InvalidOperationException(e.InnerException?.Message);
                }
            }
        }

        /// <summary>
        /// Follows the same request, retry and error-wrapping flow, returning the emotion result.
        /// </summary>
        public static EmotionAnalysisResponseViewModel AnalyzeEmotion(UserInfo userInfo, string text, int count = 0)
        {
            var natLangApi = GetApiInstance(userInfo);
            try
            {
                var inputData = JsonConvert.SerializeObject(new TextViewModel()
                {
                    Text = text
                });
                var requestParam = JsonConvert.SerializeObject(inputData);
                return natLangApi.AnalyzeEmotion(userInfo, requestParam).Result.Data;
            }
            catch (Exception e)
            {
                var errorCode = UtilityMethods.GetErrorCode(e);
                if ((errorCode == "401") && (count < 2))
                {
                    AuthManager.Instance.GetAuthMethods(userInfo, false).RefreshToken(userInfo);
                    count += 1;
                    return AnalyzeEmotion(userInfo, text, count);
                }
                else if (!(e is AggregateException))
                {
                    throw new InvalidOperationException("Exception when calling NaturalLanguageApi.AnalyzeEmotion: " + e.Message);
                }
                else
                {
                    if (e.InnerException != null && e.InnerException.Message.Contains("Invalid arguments to the API"))
                        throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(e));

                    throw new InvalidOperationException(e.InnerException?.Message);
                }
            }
        }

        /// <summary>
        /// labels goes into the request model as one string beside text; it is not split or checked
        /// here.
        /// </summary>
        public static ClassificationResponseViewModel ClassifyText(UserInfo userInfo, string text, string labels, int count = 0)
        {
            var natLangApi = GetApiInstance(userInfo);
            try
            {
                var inputData = JsonConvert.SerializeObject(new TextClassificationViewModel()
                {
                    Labels = labels,
                    Text = text
                });
                var requestParam = JsonConvert.SerializeObject(inputData);
                return natLangApi.ClassifyText(userInfo, requestParam).Result.Data;
            }
            catch (Exception e)
            {
                var errorCode = UtilityMethods.GetErrorCode(e);
                if ((errorCode == "401") && (count < 2))
                {
                    AuthManager.Instance.GetAuthMethods(userInfo, false).RefreshToken(userInfo);
                    count += 1;
                    return ClassifyText(userInfo, text, labels, count);
                }
                else if (!(e is AggregateException))
                {
                    throw new InvalidOperationException("Exception when calling NaturalLanguageApi.ClassifyText: " + e.Message);
                }
                else
                {
                    if (e.InnerException != null && e.InnerException.Message.Contains("Invalid arguments to the API"))
                        throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(e));

                    throw new InvalidOperationException(e.InnerException?.Message);
                }
            }
        }

        /// <summary>
        /// Creates a client from the URL, token, SSL-verification flag and session cookie in
        /// userInfo, so changes to those fields apply on the next call.
        /// </summary>
        private static NaturalLanguageApi GetApiInstance(UserInfo userInfo)
        {
            return new NaturalLanguageApi(userInfo.LighthouseUrl,
                                          userInfo.Token,
                                          userInfo.VerifySSLCertificate,
                                          userInfo.LighthouseSessionCookie);
        }
    }
}

/*
 * Offers DetectShapes as a blocking static wrapper around DigitizationAndRecognitionApi. It
 * uploads a local image and returns the service's ImageRecognitionResponseViewModel. When it is
 * given an existing folder, it also writes the file carried in the response into that folder. A
 * "401" error code triggers a token refresh through AuthManager and a recursive retry, with at
 * most two retries; other failures become InvalidOperationException.
 */
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;

namespace RenlaTo.Platform.SDK.HelperMethods.Lighthouse.Functions;

public class DigitizationAndRecognitionMethods
{
    #region Shapes
    public static ImageRecognitionResponseViewModel? DetectShapes(UserInfo userInfo, string filePath, string? fileDirectory = null, int count = 0)
    {
        var dcrInstance = GetApiInstance(userInfo);
        try
        {
            // The upload stream is closed when the try block ends, before the catch runs, so a
            // retry reopens the file from its start.
            using var _file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            var response = dcrInstance.DetectShapes(userInfo, _file).Result.Data;

            // The saved copy keeps only the last segment of the returned FileName, so the write
            // stays inside fileDirectory. The response is returned whether or not it was saved.
            if (!string.IsNullOrEmpty(fileDirectory) && Directory.Exists(fileDirectory) && response.FileInfo != null)
                File.WriteAllBytes(Path.Combine(fileDirectory, Path.GetFileName(response.FileInfo.FileName)), response.FileInfo.Stream.ToArray());

            return response;
        }
        catch (Exception ex)
        {
            // With count < 2 the request runs at most three times before a 401 is rethrown.
            if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
            {
                AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                //retry after refreshing token
                count++;
                return DetectShapes(userInfo, filePath, fileDirectory, count);
            }

            else
            {
                //Defining Extension Exception to nested signature
                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling DigitizationAndRecognition.DetectShapes: " + ex.Message);
                else
                {
                    if (ex.InnerException != null
                        && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                        throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                    else
                        throw new InvalidOperationException(ex.InnerException?.Message);
                }
            }
        }
    }
    #endregion Shapes

    #region Private

    private static DigitizationAndRecognitionApi GetApiInstance(UserInfo userInfo)
    {
        return new DigitizationAndRecognitionApi(userInfo.LighthouseUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.LighthouseSessionCookie);
    }
    #endregion Private
}

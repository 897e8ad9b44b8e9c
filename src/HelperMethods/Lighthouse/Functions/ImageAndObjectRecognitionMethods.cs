/*
 * Wraps five ImageAndObjectRecognitionApi calls as blocking static helpers. Each takes a local
 * image and returns the service's result: detecting faces, redacting faces, detecting objects,
 * classifying against labels the caller gives, or describing the image in text. DetectFaces,
 * RedactFaces and DetectObjects can also save the file carried in the response into a folder. Each
 * method builds a new client from userInfo and blocks on .Result. It retries after a token refresh
 * when the error code is "401", and count stops this after two retries. Other failures are turned
 * into InvalidOperationException.
 */
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.ImageAndObjectRecognition;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;

namespace RenlaTo.Platform.SDK.HelperMethods.Lighthouse.Functions;

public class ImageAndObjectRecognitionMethods
{
    #region Facial Recognition
    /// <summary>
    /// fileDirectory is optional. When it is null, empty or not an existing directory, the response
    /// is returned without anything being written.
    /// </summary>
    public static ImageRecognitionResponseViewModel? DetectFaces(UserInfo userInfo, string filePath, string? fileDirectory = null, int count = 0)
    {
        var iorInstance = GetApiInstance(userInfo);
        try
        {
            // The stream is disposed when the try block is left, even by an exception, so each
            // retry opens a fresh stream at position zero.
            using var _file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            // .Result blocks and wraps any failure of the task in AggregateException, the case the
            // catch unwraps below.
            var response = iorInstance.DetectFaces(userInfo, _file).Result.Data;

            // Path.GetFileName drops any directory part of the server's FileName, so the written
            // file lands directly in fileDirectory. WriteAllBytes overwrites any existing file of
            // that name.
            if (!string.IsNullOrEmpty(fileDirectory) && Directory.Exists(fileDirectory) && response.FileInfo != null)
                File.WriteAllBytes(Path.Combine(fileDirectory, Path.GetFileName(response.FileInfo.FileName)), response.FileInfo.Stream.ToArray());

            return response;
        }
        catch (Exception ex)
        {
            // Three attempts at most: a 401 at count 0 retries with 1, then with 2, and a 401 at
            // count 2 is rethrown as InvalidOperationException.
            if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
            {
                AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                //retry after refreshing token
                count++;
                return DetectFaces(userInfo, filePath, fileDirectory, count);
            }

            else
            {
                //Defining Extension Exception to nested signature
                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling ImageAndObjectRecognition.DetectFaces: " + ex.Message);
                else
                {
                    // Only the AggregateException from .Result reaches here. An inner message
                    // naming invalid arguments is swapped for the service's error text, and any
                    // other inner message is passed on as it is.
                    if (ex.InnerException != null
                        && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                        throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                    else
                        throw new InvalidOperationException(ex.InnerException?.Message);
                }
            }
        }
    }

    public static ImageRecognitionResponseViewModel? RedactFaces(UserInfo userInfo, string filePath, string? fileDirectory = null, int count = 0)
    {
        var iorInstance = GetApiInstance(userInfo);
        try
        {
            using var _file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            // Same flow as DetectFaces, sent to the RedactFaces endpoint; the saved file is
            // whatever the service returns in FileInfo.
            var response = iorInstance.RedactFaces(userInfo, _file).Result.Data;

            if (!string.IsNullOrEmpty(fileDirectory) && Directory.Exists(fileDirectory) && response.FileInfo != null)
                File.WriteAllBytes(Path.Combine(fileDirectory, Path.GetFileName(response.FileInfo.FileName)), response.FileInfo.Stream.ToArray());

            return response;
        }
        catch (Exception ex)
        {
            if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
            {
                AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                //retry after refreshing token
                count++;
                // Retrying resends the same file path, so the redaction request is repeated in
                // full.
                return RedactFaces(userInfo, filePath, fileDirectory, count);
            }

            else
            {
                //Defining Extension Exception to nested signature
                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling ImageAndObjectRecognition.RedactFaces: " + ex.Message);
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
    #endregion Facial Recognition

    #region Object Detection
    public static ObjectRecognitionResponseViewModel? DetectObjects(UserInfo userInfo, string filePath, string? fileDirectory = null, int count = 0)
    {
        var iorInstance = GetApiInstance(userInfo);
        try
        {
            using var _file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            // Returns ObjectRecognitionResponseViewModel, but its FileInfo is saved exactly as in
            // the face methods.
            var response = iorInstance.DetectObjects(userInfo, _file).Result.Data;

            if (!string.IsNullOrEmpty(fileDirectory) && Directory.Exists(fileDirectory) && response.FileInfo != null)
                File.WriteAllBytes(Path.Combine(fileDirectory, Path.GetFileName(response.FileInfo.FileName)), response.FileInfo.Stream.ToArray());

            return response;
        }
        catch (Exception ex)
        {
            if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
            {
                AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                //retry after refreshing token
                count++;
                return DetectObjects(userInfo, filePath, fileDirectory, count);
            }

            else
            {
                //Defining Extension Exception to nested signature
                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling ImageAndObjectRecognition.DetectObjects: " + ex.Message);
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
    #endregion Object Detection

    #region Image Classification
    public static ClassificationResponseViewModel? ClassifyObjectsInImage(UserInfo userInfo, string labels, string filePath, int count = 0)
    {
        var iorInstance = GetApiInstance(userInfo);
        try
        {
            // The whole image is read into memory and Base64 encoded. Base64 turns every 3 bytes
            // into 4 characters, so a 3 MB image gives about 4 MB of text before JSON escaping.
            var imageString = Convert.ToBase64String(File.ReadAllBytes(filePath));
            var modelRequest = JsonConvert.SerializeObject(new ImageClassificationViewModel() { Image = imageString, Labels = labels });
            // Serialized a second time, so the body is a JSON string literal holding the object's
            // text with its quotes escaped. The labels string is sent as given.
            var requestData = JsonConvert.SerializeObject(modelRequest);
            // No file is saved here; the classification result is returned as is.
            return iorInstance.ClassifyObjectsInImage(userInfo, requestData).Result.Data;
        }
        catch (Exception ex)
        {
            if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
            {
                AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                //retry after refreshing token
                count++;
                return ClassifyObjectsInImage(userInfo, labels, filePath, count);
            }

            else
            {
                //Defining Extension Exception to nested signature
                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling ImageAndObjectRecognition.ClassifyObjectsInImage: " + ex.Message);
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
    #endregion Image Classification

    #region Image Captioning
    public static string? DescribeImage(UserInfo userInfo, string filePath, int count = 0)
    {
        var iorInstance = GetApiInstance(userInfo);
        try
        {
            using var _file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            // Returns the service's description text, or null when the response carries no data.
            return iorInstance.DescribeImage(userInfo, _file).Result.Data;
        }
        catch (Exception ex)
        {
            if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
            {
                AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                //retry after refreshing token
                count++;
                return DescribeImage(userInfo, filePath, count);
            }

            else
            {
                //Defining Extension Exception to nested signature
                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling ImageAndObjectRecognition.DescribeImage: " + ex.Message);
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
    #endregion Image Captioning

    #region Private

    /// <summary>
    /// A new client for each call, reading userInfo each time, so a retry after RefreshToken uses
    /// the token then present in userInfo.
    /// </summary>
    private static ImageAndObjectRecognitionApi GetApiInstance(UserInfo userInfo)
    {
        return new ImageAndObjectRecognitionApi(userInfo.LighthouseUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.LighthouseSessionCookie);
    }
    #endregion Private
}

/*
 * Wraps three CodesAndMarksApi calls as blocking static helpers. CreateQRCode sends text and can
 * save the returned image into a folder, while ReadBarcode and ReadMICR upload a local file and
 * return the parsed result. Each method builds a new client from userInfo and waits on the task
 * with .Result. When the error code is "401" it refreshes the token through AuthManager and calls
 * itself again with count raised by one. Other failures are rethrown as InvalidOperationException,
 * with the message chosen by the exception's type.
 */
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;

namespace RenlaTo.Platform.SDK.HelperMethods.Lighthouse.Functions;

public class CodesAndMarksMethods
{
    #region QRCode
    /// <summary>
    /// count is the retry counter, and callers leave it at 0. With the check count &lt; 2 the
    /// request runs at most three times: a 401 at count 0 retries with 1, a 401 at 1 retries with
    /// 2, and a 401 at count 2 falls through to the else branch and throws.
    /// </summary>
    public static MemoryStream? CreateQRCode(UserInfo userInfo, string data, string? filePath = null, int count = 0)
    {
        // Built before the try, so each recursive retry builds a new client that reads
        // userInfo.Token again, as it stands after RefreshToken.
        var qrCodeInstance = GetApiInstance(userInfo);
        try
        {
            var requestData = JsonConvert.SerializeObject(new DataViewModel() { Data = data });
            // The payload is serialized twice. The second call turns the object's JSON text into a
            // JSON string literal, so the body is a quoted string with its inner quotes escaped,
            // not the object itself.
            var createBarcodeRequest = JsonConvert.SerializeObject(requestData);

            // .Result blocks until the request ends and wraps any failure of the task in an
            // AggregateException, which is what the catch tests for below.
            var streamData = qrCodeInstance.CreateQRCode(userInfo, createBarcodeRequest).Result.Data;

            // Saving happens only when a folder is given, the folder exists and a response came
            // back. Path.GetFileName keeps only the last segment of the server's file name, so the
            // file lands directly in the folder named by filePath.
            if (!string.IsNullOrEmpty(filePath) && Directory.Exists(filePath) && streamData != null)
                File.WriteAllBytes(Path.Combine(filePath, Path.GetFileName(streamData.FileName)), streamData.Stream.ToArray());

            // The caller gets the same stream that was saved, or null with no response; ToArray
            // copies the whole buffer whatever its position, so saving does not move it.
            return streamData?.Stream;
        }
        catch (Exception ex)
        {
            // Only the "401" code from GetErrorCode leads to a refresh. Every other code, and a
            // 401 once count has reached 2, goes to the branch that wraps the error.
            if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
            {
                AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                //retry after refreshing token
                count++;
                return CreateQRCode(userInfo, data, filePath, count);
            }

            else
            {
                //Defining Extension Exception to nested signature
                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling QRCodesAndBarcodesApi.CreateQRCode: " + ex.Message);
                else
                {
                    // Reached only for the AggregateException from .Result. An inner message
                    // naming invalid arguments is replaced by the service's error text from
                    // GetInnerExceptionServiceErrorMessage. Any other inner message, even a null
                    // one, becomes the new message.
                    if (ex.InnerException != null
                        && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                        throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                    else
                        throw new InvalidOperationException(ex.InnerException?.Message);
                }
            }
        }
    }
    #endregion QRCode

    #region Barcode
    public static Model.Lighthouse.Functions.OCR.CodesAndMarks.ReadBarcodeResponseViewModel? ReadBarcode(UserInfo userInfo, string filePath, int count = 0)
    {
        var qrCodeInstance = GetApiInstance(userInfo);
        try
        {
            // using var disposes the stream when the try block is left, even by an exception, so
            // it is closed before the catch runs and a retry opens the file anew. A missing file
            // throws here, outside the task, and takes the branch that prefixes the method name.
            using var _file = new FileStream(filePath, FileMode.Open, FileAccess.Read);

            return qrCodeInstance.ReadBarcode(userInfo, _file).Result.Data;
        }
        catch (Exception ex)
        {
            if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
            {
                AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                //retry after refreshing token
                count++;
                // Recursion passes the same filePath, so the whole upload is repeated with the
                // raised count.
                return ReadBarcode(userInfo, filePath, count);
            }

            else
            {
                //Defining Extension Exception to nested signature
                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling QRCodesAndBarcodesApi.ReadBarcode: " + ex.Message);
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
    #endregion Barcode

    #region MICR
    public static Model.Lighthouse.Functions.OCR.CodesAndMarks.ReadMICRResponseViewModel? ReadMICR(UserInfo userInfo, string filePath, int count = 0)
    {
        var qrCodeInstance = GetApiInstance(userInfo);
        try
        {
            // Same stream handling as ReadBarcode: the file is opened read-only and closed before
            // any retry reopens it.
            using var _file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            return qrCodeInstance.ReadMICR(userInfo, _file).Result.Data;
        }
        catch (Exception ex)
        {
            if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
            {
                AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                //retry after refreshing token
                count++;
                return ReadMICR(userInfo, filePath, count);
            }

            else
            {
                //Defining Extension Exception to nested signature
                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling QRCodesAndBarcodesApi.ReadMICR: " + ex.Message);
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
    #endregion MICR

    #region Private

    /// <summary>
    /// Each call gets its own client, and nothing is cached in this class between calls.
    /// </summary>
    private static CodesAndMarksApi GetApiInstance(UserInfo userInfo)
    {
        return new CodesAndMarksApi(userInfo.LighthouseUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.LighthouseSessionCookie);
    }
    #endregion Private
}

/*
 * Gives static helpers, blocking or async, for drives and files on the server at
 * userInfo.ServerUrl. They look up a drive by name, look up a file by drive and storage path,
 * upload a local file, and download a file by id. Drive lookups use a StorageDrivesApi client and
 * file calls use a StorageFilesApi client, both built anew for each call from the server URL and
 * server session cookie. Every method retries itself after a token refresh when the error code is
 * "401", at most twice, and rethrows other failures as InvalidOperationException. UploadFile and
 * DownloadFile take a StorageDrive and send its Id.
 */
namespace RenlaTo.Platform.SDK.HelperMethods.Server;

public static class StorageMethods
{
    #region Drive
    /// <summary>
    /// count is the retry counter, and callers leave it at 0. A 401 at count 0 or 1 triggers a
    /// refresh and a recursive call, and a 401 at count 2 is rethrown.
    /// </summary>
    public static StorageDrive? GetDriveByName(UserInfo userInfo, string driveName, int count = 0)
    {
        var driveInstance = GetDriveApiInstance(userInfo);
        try
        {
            // .Result blocks on the request, and a failure surfaces as AggregateException, which
            // selects the unwrapping branch below.
            return driveInstance.GetDriveByName(userInfo, driveName).Result.Data;
        }
        catch (Exception ex)
        {
            if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
            {
                AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                //retry after refreshing token
                count++;
                return GetDriveByName(userInfo, driveName, count);
            }

            else
            {
                //Defining Extension Exception to nested signature
                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling StorageDrivesApi.GetDriveByName: " + ex.Message);
                else
                {
                    // Reached only when the exception is the AggregateException wrapper. Only an
                    // inner message naming invalid arguments is replaced by the service's own
                    // error text; any other inner message, possibly null, is passed on.
                    if (ex.InnerException != null
                        && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                        throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                    else
                        throw new InvalidOperationException(ex.InnerException?.Message);
                }
            }
        }
    }
    #endregion Drive

    #region File
    public static FileFolderViewModel? GetFileByStoragePath(UserInfo userInfo, string driveName, string storagePath, int count = 0)
    {
        var fileInstance = GetStorageApiInstance(userInfo);
        try
        {
            // Both driveName and storagePath go to the API as given; no path normalization happens
            // here.
            return fileInstance.GetFileByStoragePath(userInfo, driveName, storagePath).Result.Data;
        }
        catch (Exception ex)
        {
            if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
            {
                AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                //retry after refreshing token
                count++;
                return GetFileByStoragePath(userInfo, driveName, storagePath, count);
            }

            else
            {
                //Defining Extension Exception to nested signature
                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling StorageFilesApi.GetFileByStoragePath: " + ex.Message);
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

    /// <summary>
    /// Unlike the other methods, this one is async and returns no data. The retry is awaited, so
    /// the returned task finishes only after the last attempt.
    /// </summary>
    public static async Task UploadFile(UserInfo userInfo, StorageDrive drive, string serverStoragePath, string filePath, int count = 0)
    {
        var fileInstance = GetStorageApiInstance(userInfo);
        try
        {
            // The stream is disposed when the try block is left, so it is closed before the catch
            // runs and a retry opens the file again from its start.
            using var _file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            // drive.Id is sent as text. await rethrows the task's own exception rather than
            // wrapping it in AggregateException, so failures here go through the branch that
            // prefixes UploadFile unless that exception is itself an AggregateException.
            await fileInstance.UploadFile(userInfo, drive.Id.ToString(), serverStoragePath, _file);
        }
        catch (Exception ex)
        {
            if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
            {
                AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                //retry after refreshing token
                count++;
                // RefreshToken runs synchronously before the awaited retry, which gets count
                // raised by one.
                await UploadFile(userInfo, drive, serverStoragePath, filePath, count);
            }

            else
            {
                //Defining Extension Exception to nested signature
                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling StorageFilesApi.UploadFile: " + ex.Message);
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

    public static FileResponseViewModel? DownloadFile(UserInfo userInfo, StorageDrive drive, string fileId, int count = 0)
    {
        var fileInstance = GetStorageApiInstance(userInfo);
        try
        {
            // Uses the drive object only for its Id, which is sent as text along with the file id.
            return fileInstance.DownloadFile(userInfo, drive.Id.ToString(), fileId).Result.Data;
        }
        catch (Exception ex)
        {
            if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
            {
                AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                //retry after refreshing token
                count++;
                return DownloadFile(userInfo, drive, fileId, count);
            }

            else
            {
                //Defining Extension Exception to nested signature
                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling StorageFilesApi.DownloadFile: " + ex.Message);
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
    #endregion File

    #region Private
    private static StorageDrivesApi GetDriveApiInstance(UserInfo userInfo)
    {
        // The drive and file clients take the same server URL, token, certificate flag and session
        // cookie from userInfo, read again for each call.
        return new StorageDrivesApi(userInfo.ServerUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.ServerSessionCookie);
    }

    private static StorageFilesApi GetStorageApiInstance(UserInfo userInfo)
    {
        return new StorageFilesApi(userInfo.ServerUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.ServerSessionCookie);
    }
    #endregion Private
}

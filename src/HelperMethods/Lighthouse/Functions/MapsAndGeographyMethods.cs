/*
 * Converts between coordinates and addresses through MapsAndGeographyApi.
 * GetAddressFromCoordinates sends a latitude and longitude and gets an address string back.
 * GetCoordinatesFromAddress sends address text and gets a GetCoordinateViewModel. Both build a
 * double-serialized JSON request and block on .Result. They retry up to twice after a token
 * refresh on a "401" error code, and rethrow other errors as InvalidOperationException.
 */
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.MapsAndGeography;

namespace RenlaTo.Platform.SDK.HelperMethods.Lighthouse.Functions;

public static class MapsAndGeographyMethods
{
    #region Location
    /// <summary>
    /// Latitude and longitude are passed as strings and copied into the request unchanged; no
    /// parsing or range check happens here.
    /// </summary>
    public static string? GetAddressFromCoordinates(UserInfo userInfo, string latitude, string longitude, int count = 0)
    {
        var mgInstance = GetApiInstance(userInfo);
        try
        {
            var modelRequest = JsonConvert.SerializeObject(new CoordinateViewModel() { Latitude = latitude, Longitude = longitude });
            // The second SerializeObject wraps the object's JSON text in a JSON string literal, so
            // the body is a quoted string containing the escaped object JSON, not the object
            // itself.
            var requestData = JsonConvert.SerializeObject(modelRequest);

            // .Result wraps a failed request in AggregateException, which the catch unwraps.
            return mgInstance.GetAddressFromCoordinates(userInfo, requestData).Result.Data;
        }
        catch (Exception ex)
        {
            if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
            {
                AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                //retry after refreshing token
                count++;
                // The retry sends the same coordinates with count raised. Once count is 2, a
                // further 401 is rethrown.
                return GetAddressFromCoordinates(userInfo, latitude, longitude, count);
            }

            else
            {
                //Defining Extension Exception to nested signature
                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling MapsAndGeographyApi.GetAddressFromCoordinates: " + ex.Message);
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

    public static GetCoordinateViewModel? GetCoordinatesFromAddress(UserInfo userInfo, string address, int count = 0)
    {
        var mgInstance = GetApiInstance(userInfo);
        try
        {
            // The address goes into a TextViewModel, then through the same double serialization as
            // the coordinate request.
            var modelRequest = JsonConvert.SerializeObject(new TextViewModel() { Text = address });
            var requestData = JsonConvert.SerializeObject(modelRequest);

            return mgInstance.GetCoordinatesFromAddress(userInfo, requestData).Result.Data;
        }
        catch (Exception ex)
        {
            if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
            {
                AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                //retry after refreshing token
                count++;
                return GetCoordinatesFromAddress(userInfo, address, count);
            }

            else
            {
                //Defining Extension Exception to nested signature
                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling MapsAndGeographyApi.GetCoordinatesFromAddress: " + ex.Message);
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
    #endregion Location

    #region Private

    private static MapsAndGeographyApi GetApiInstance(UserInfo userInfo)
    {
        // Built from LighthouseUrl and LighthouseSessionCookie, while the storage helpers use
        // ServerUrl and ServerSessionCookie.
        return new MapsAndGeographyApi(userInfo.LighthouseUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.LighthouseSessionCookie);
    }
    #endregion Private
}

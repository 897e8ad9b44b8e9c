/*
 * Wraps the server's schedule API so callers can fetch a schedule view by name and trigger an
 * immediate run of a schedule. RunSchedule copies the view's parameters into a run request before
 * posting it. Both public methods handle a 401 by refreshing the token through AuthManager and
 * retrying up to two times. Other failures are rethrown as InvalidOperationException.
 */
using RenlaTo.Platform.SDK.Api.Server;
using RenlaTo.Platform.SDK.HelperMethods.General;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Schedules;
using RenlaTo.Platform.SDK.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RenlaTo.Platform.SDK.HelperMethods.Server
{
    public class ScheduleMethods
    {
        /// <summary>
        /// Blocks on Result, so a request failure arrives as an AggregateException. The count
        /// parameter is the internal retry counter and defaults to 0.
        /// </summary>
        public static ScheduleViewModel GetScheduleViewByName(UserInfo userInfo, string scheduleName, int count = 0)
        {
            var apiInstance = GetApiInstance(userInfo);
            try
            {
                return apiInstance.GetViewByName(userInfo, scheduleName).Result.Data;
            }
            catch (Exception e)
            {
                if (UtilityMethods.GetErrorCode(e) == "401" && count < 2)
                {
                    AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                    count += 1;
                    return GetScheduleViewByName(userInfo, scheduleName, count);
                }
                else if (!(e is AggregateException))
                    throw new InvalidOperationException("Exception when calling SchedulesApi.GetScheduleViewByName: " + e.Message);
                else if (e.InnerException != null && e.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(e));
                else
                    throw new InvalidOperationException(e.InnerException?.Message);
            }
        }

        /// <summary>
        /// The result of GetScheduleViewByName can be passed here. Its Id picks the schedule and
        /// its parameters become the job parameters for the run.
        /// </summary>
        public static async Task RunSchedule(UserInfo userInfo, ScheduleViewModel scheduleView, int count = 0)
        {
            var apiInstance = GetApiInstance(userInfo);
            try
            {
                List<ParametersViewModel>? jobViewModelParameters = new List<ParametersViewModel>();
                // This loop runs inside the try, so a null ScheduleParameters list is caught and
                // rethrown as InvalidOperationException.
                foreach (ScheduleParameter parameter in scheduleView.ScheduleParameters)
                {
                    ParametersViewModel paramModel = new ParametersViewModel()
                    {
                        DataType = parameter.DataType,
                        Direction = parameter.Direction,
                        Name = parameter.Name,
                        Value = parameter.Value
                    };
                    jobViewModelParameters.Add(paramModel);
                }

                // GroupExecution is carried over from the view unchanged.
                RunNowViewModel runNowView = new RunNowViewModel()
                {
                    GroupExecution = scheduleView.GroupExecution,
                    JobParameters = jobViewModelParameters
                };

                // Awaiting rethrows the task's first inner exception rather than an
                // AggregateException, so most failures here take the prefixed-message branch.
                await apiInstance.RunNow(userInfo, scheduleView.Id, runNowView);
            }
            catch (Exception e)
            {
                // Like the other helpers, this stops after three attempts: a 401 is retried at
                // count 0 and at count 1, and a third 401 is thrown.
                if (UtilityMethods.GetErrorCode(e) == "401" && count < 2)
                {
                    AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                    count += 1;
                    // If the retried call completes, the method returns normally. If it fails, the
                    // exception it throws propagates out of this catch.
                    await RunSchedule(userInfo, scheduleView, count);
                }
                else if (!(e is AggregateException))
                    throw new InvalidOperationException("Exception when calling SchedulesApi.RunNow: " + e.Message);
                else if (e.InnerException != null && e.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(e));
                else
                    throw new InvalidOperationException(e.InnerException?.Message);
            }
        }

        /// <summary>
        /// A new client is built on each call, so a refreshed token in userInfo is picked up.
        /// </summary>
        static SchedulesApi GetApiInstance(UserInfo userInfo)
        {
            return new SchedulesApi(userInfo.ServerUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.ServerSessionCookie);
        }
    }
}

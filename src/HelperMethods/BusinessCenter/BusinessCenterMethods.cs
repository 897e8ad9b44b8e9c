using RenlaTo.Platform.SDK.Api.BusinessCenter;
using RenlaTo.Platform.SDK.HelperMethods.General;
using RenlaTo.Platform.SDK.Model.BusinessCenter.WorkGoal;
using RenlaTo.Platform.SDK.Model.BusinessCenter.WorkItem;
using RenlaTo.Platform.SDK.Model.BusinessCenter.WorkQueue;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace RenlaTo.Platform.SDK.HelperMethods.BusinessCenter
{
    /// <summary>
    /// The BusinessCenterMethods Class holds methods that assist with the inter-connection with an RenlaTo Server.
    /// </summary>
    public class BusinessCenterMethods
    {
        #region WorkQueues

        /// <summary>
        /// Calls the WorkQueues API that gets and returns the requested entity.
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="name">The name of the queue that will be returned.</param>
        /// <param name="count">The number of iterations.</param>
        /// <returns>Returns the requested entity.</returns>
        public static WorkQueue GetWorkQueueByName(UserInfo userInfo, string name, int count = 0)
        {
            // The client is built outside the try, so a failure while building it (for example a
            // null userInfo) reaches the caller unmapped and is never retried.
            WorkQueuesApi workQueuesApi = GetWorkQueueApiInstance(userInfo);

            try
            {
                // .Result blocks until the call finishes and throws an AggregateException around
                // the real failure, which is why the catch below checks that exception's
                // InnerException.
                return workQueuesApi.GetWorkQueueByName(userInfo, name).Result.Data;
            }
            catch (Exception ex)
            {
                // Failures are rethrown as InvalidOperationException. A 401 within the retry
                // budget is retried. Otherwise, any exception other than an
                // AggregateException keeps its message with the API name in front. An inner message containing
                // "Invalid arguments to the API" is replaced by the service's error text. Anything
                // else carries only the inner message.
                string errorCode = UtilityMethods.GetErrorCode(ex);
                // Retries happen only on a 401 and only while count is below 2, so one call
                // reaches the server at most three times. For example: count 0 fails, refresh,
                // count 1 fails, refresh, count 2 fails and falls through to the mapping below.
                if (errorCode == "401" && count < 2)
                {
                    // The refresh has to finish before the recursive call, because that call reads
                    // the token from userInfo again.
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    // The retry recurses instead of reusing workQueuesApi. The new call builds a
                    // fresh WorkQueuesApi from userInfo.Token, while the existing instance was
                    // built with the token read before the refresh.
                    return GetWorkQueueByName(userInfo, name, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkQueuesApi)}.GetWorkQueues: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }
        #endregion

        #region WorkGoals

        /// <summary>
        /// Calls the WorkGoals API that gets and returns the requested entity.
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="name">The name of the goal that will be returned.</param>
        /// <param name="count">The number of iterations.</param>
        /// <returns>Returns the requested entity.</returns>
        public static WorkGoal GetWorkGoalByName(UserInfo userInfo, string name, int count = 0)
        {
            // This uses the same refresh-and-retry scheme as GetWorkQueueByName: at most two
            // refreshes and three calls in total.
            WorkGoalsApi workGoalsApi = GetWorkGoalApiInstance(userInfo);

            try
            {
                return workGoalsApi.GetWorkGoalByName(userInfo, name).Result.Data;
            }
            catch (Exception ex)
            {
                string errorCode = UtilityMethods.GetErrorCode(ex);
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    // A new WorkGoalsApi is built inside this call, so the retry sends the
                    // refreshed token.
                    return GetWorkGoalByName(userInfo, name, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkGoalsApi)}.{nameof(WorkGoalsApi.GetWorkGoalByName)}: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }
        #endregion

        #region WorkItems

        /// <summary>
        /// Calls the WorkItems API that gets and returns the requested entity.
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="key">The key of the WorkItem that will be returned.</param>
        /// <param name="count">The number of iterations.</param>
        /// <returns>Returns the requested entity.</returns>
        public static WorkItem GetWorkItemByKey(UserInfo userInfo, string key, int count = 0)
        {
            // The same retry scheme applies here: a 401 refreshes the token and repeats the whole
            // method, up to twice.
            WorkItemsApi workItemsApi = GetWorkItemApiInstance(userInfo);

            try
            {
                return workItemsApi.GetWorkItemByKey(userInfo, key).Result.Data;
            }
            catch (Exception ex)
            {
                string errorCode = UtilityMethods.GetErrorCode(ex);
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    // The same key is sent again through a client rebuilt from userInfo.
                    return GetWorkItemByKey(userInfo, key, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkItemsApi)}.{nameof(WorkItemsApi.GetWorkItemByKey)}: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Calls the WorkItems API that returns the workItemType's name when queried by workItemType's ID.
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="workItemTypeId">The unique identifier for a specific WorkItemType.</param>
        /// <param name="count">The number of iterations.</param>
        /// <returns>Returns the name of a Work Item Type with the given ID.</returns>
        public static string GetWorkItemType(UserInfo userInfo, Guid workItemTypeId, int count = 0)
        {
            // The client is created outside the try, so errors while building it are neither
            // retried nor wrapped.
            WorkItemsApi workItemsApi = GetWorkItemApiInstance(userInfo);

            try
            {
                var workItemType = workItemsApi.GetWorkItemType(userInfo, workItemTypeId.ToString())
                    .Result.Data;

                // A null Data means the server returned no type for this id. The throw is inside
                // the try, so the catch turns it into an InvalidOperationException whose message
                // begins "Exception when calling WorkItemsApi.GetWorkItemType:".
                if (workItemType == null)
                {
                    throw new NullReferenceException($"Work Item Type with id {workItemTypeId} does not exist or could not be found");
                }

                return workItemType.Name;
            }
            catch (Exception ex)
            {
                string errorCode = UtilityMethods.GetErrorCode(ex);
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    // The id is passed through unchanged; only count grows on each refresh.
                    return GetWorkItemType(userInfo, workItemTypeId, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkItemsApi)}.{nameof(WorkItemsApi.GetWorkItemType)}: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Calls the WorkItems API that posts a new entity to RenlaTo Server,
        /// generating and returning a GUID.
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="workItemView">The WorkItem View that will be added.</param>
        /// <param name="count">The number of iterations.</param>
        /// <returns>Returns the newly created entity.</returns>
        public static WorkItem AddWorkItem(UserInfo userInfo, AddWorkItemViewModel workItemView, int count = 0)
        {
            WorkItemsApi workItemsApi = GetWorkItemApiInstance(userInfo);
            
            try
            {
                // A retry after a 401 sends the same workItemView object again.
                return workItemsApi.AddWorkItem(userInfo, workItemView).Result.Data;
            }
            catch (Exception ex)
            {
                string errorCode = UtilityMethods.GetErrorCode(ex);
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    // The created item returned by the successful attempt is what reaches the
                    // caller.
                    return AddWorkItem(userInfo, workItemView, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkItemsApi)}.{nameof(WorkItemsApi.AddWorkItem)}: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Calls the WorkItemAction API that posts a new entity to RenlaTo Server,
        /// generating and returning a GUID.
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="workItemId">The workItem ID in string format.</param>
        /// <param name="action">The new action to be added.</param>
        /// <param name="count">The number of iterations.</param>
        public static async Task AddWorkItemAction(UserInfo userInfo, string workItemId, WorkItemAction action, int count = 0)
        {
            WorkItemActionsApi workItemActionApi = GetWorkItemActionApiInstance(userInfo);

            try
            {
                // await rethrows the task's own exception, not an AggregateException wrapper, so
                // the catch sees the failure itself.
                await workItemActionApi.AddAction(userInfo, workItemId, action);
            }
            catch (Exception ex)
            {
                string errorCode = UtilityMethods.GetErrorCode(ex);
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    // The retry is awaited, so a failure of the second or third attempt reaches
                    // the caller of the first.
                    await AddWorkItemAction(userInfo, workItemId, action, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkItemActionsApi)}.AddWorkItemAction: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Calls the WorkItems API that puts an existing entity into RenlaTo Server.
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="workItem">The WorkItem View that will be updated.</param>
        /// <param name="count">The number of iterations.</param>
        /// <returns>Returns the WorkItem that was updated.</returns>
        public static WorkItem UpdateWorkItem(UserInfo userInfo, WorkItem workItem, int count = 0)
        {
            WorkItemsApi workItemsApi = GetWorkItemApiInstance(userInfo);

            try
            {
                // The whole workItem is sent, and the caller receives the server's version of it.
                return workItemsApi.UpdateWorkItem(userInfo, workItem).Result.Data;
            }
            catch (Exception ex)
            {
                string errorCode = UtilityMethods.GetErrorCode(ex);
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    return UpdateWorkItem(userInfo, workItem, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkItemsApi)}.{nameof(WorkItemsApi.UpdateWorkItem)}: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Calls the WorkItems API that assigns a WorkItem to a target user.
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="workItemId">The unique identifier for a specific WorkItem.</param>
        /// <param name="assignedTo">The name of the entity that the WorkItem will be assigned to.</param>
        /// <param name="count">The number of iterations.</param>
        public static async Task AssignWorkItem(UserInfo userInfo, string workItemId, string assignedTo, int count = 0)
        {
            WorkItemsApi workItemsApi = GetWorkItemApiInstance(userInfo);

            try
            {
                // The retry below sends the same arguments, including null as the last argument.
                await workItemsApi.AssignWorkItem(userInfo, workItemId, assignedTo, null);
            }
            catch (Exception ex)
            {
                string errorCode = UtilityMethods.GetErrorCode(ex);
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    // This is awaited so that this task completes only once the retried assignment
                    // has finished.
                    await AssignWorkItem(userInfo, workItemId, assignedTo, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkItemsApi)}.{nameof(WorkItemsApi.AssignWorkItem)}: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Calls the WorkItems API that deletes a WorkItem.
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="workItemId">The unique identifier for a specific WorkItem.</param>
        /// <param name="count">The number of iterations.</param>
        public static async Task DeleteWorkItem(UserInfo userInfo, string workItemId, int count = 0)
        {
            WorkItemsApi workItemsApi = GetWorkItemApiInstance(userInfo);

            try
            {
                // A 401 here refreshes the token and repeats the delete, up to twice.
                await workItemsApi.DeleteWorkItem(userInfo, workItemId);
            }
            catch (Exception ex)
            {
                string errorCode = UtilityMethods.GetErrorCode(ex);
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    // Once the retried delete succeeds, nothing else runs; the method simply
                    // completes.
                    await DeleteWorkItem(userInfo, workItemId, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkItemsApi)}.{nameof(WorkItemsApi.DeleteWorkItem)}: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Calls the WorkItems API that exports a Work item.
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="workItemId">The unique identifier for a specific WorkItem.</param>
        /// <param name="workItemName">The work item name.</param>
        /// <param name="workQueueId">The work item queue id.</param>
        /// <param name="directoryPath">The directory path.</param>
        /// <param name="count">The number of iterations.</param>
        public static void ExportWorkItem(UserInfo userInfo, string workItemId, string workItemName, string workQueueId, string directoryPath, int count = 0)
        {
            WorkItemsApi workItemsApi = GetWorkItemApiInstance(userInfo);
            // workItemName and workQueueId are carried into the retry but do not affect the
            // request or the file name.
            try
            {
                var output = workItemsApi.ExportWorkItem(userInfo, workItemId).Result.Data;
                // The saved name comes from the server response and is passed through
                // GetDownloadPath, so the file lands directly inside directoryPath. WriteAllBytes
                // replaces any existing file with that name.
                File.WriteAllBytes(GetDownloadPath(directoryPath, output.FileName), output.Stream.ToArray());
            }
            catch (Exception ex)
            {
                string errorCode = UtilityMethods.GetErrorCode(ex);
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    // A retry fetches the export again and rewrites the file; the method returns
                    // nothing either way.
                    ExportWorkItem(userInfo, workItemId, workItemName, workQueueId, directoryPath, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkItemsApi)}.{nameof(WorkItemsApi.ExportWorkItem)}: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Calls the WorkItemStatuses API that returns the latest (current) status of the WorkItem
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="workItemId">The unique identifier for a specific WorkItem.</param>
        /// <param name="count">The number of iterations.</param>
        public static string GetWorkItemStatus(UserInfo userInfo, string workItemId, int count = 0)
        {
            WorkItemStatusesApi workItemStatusApi = GetWorkItemStatusApiInstance(userInfo);

            try
            {
                // Data is read without a null check, so an empty response throws here and the
                // catch wraps it like any other failure.
                return workItemStatusApi.GetLatestStatus(userInfo, workItemId).Result.Data.Status;
            }
            catch (Exception ex)
            {
                string errorCode = UtilityMethods.GetErrorCode(ex);
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    // Each retry rebuilds the statuses client from userInfo, so it uses the
                    // refreshed token.
                    return GetWorkItemStatus(userInfo, workItemId, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkItemStatusesApi)}.GetStatus: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Calls the WorkItemActions API that returns the latest (current) WorkItemAction of the WorkItem
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="workItemId">The unique identifier for a specific WorkItem.</param>
        /// <param name="count">The number of iterations.</param>
        public static string GetLatestWorkItemAction(UserInfo userInfo, string workItemId, int count = 0)
        {
            WorkItemActionsApi workItemActionApi = GetWorkItemActionApiInstance(userInfo);

            try
            {
                // The null-conditional makes a response without data return null instead of
                // throwing. Callers must handle a null decision.
                return workItemActionApi.GetLatestAction(userInfo, workItemId).Result.Data?.Decision;
            }
            catch (Exception ex)
            {
                string errorCode = UtilityMethods.GetErrorCode(ex);
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    // A 401 refreshes the token and asks again, at most twice.
                    return GetLatestWorkItemAction(userInfo, workItemId, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkItemActionsApi)}.{nameof(WorkItemActionsApi.GetLatestAction)}: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Calls the WorkItemStatuses API that posts a new WorkItemStatus.
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="workItemId">The unique identifier for a specific WorkItem.</param>
        /// <param name="status">Valid values are "Pending", "In-Progress", "Completed", and "Failed"</param>
        /// <param name="count">The number of iterations.</param>
        public static string AddWorkItemStatus(UserInfo userInfo, string workItemId, WorkItemStatus status, int count = 0)
        {
            WorkItemStatusesApi workItemStatusApi = GetWorkItemStatusApiInstance(userInfo);

            try
            {
                // The caller receives the status text as the server stored it, not a value taken
                // from the status argument.
                return workItemStatusApi.AddStatus(userInfo, workItemId, status).Result.Data.Status;
            }
            catch (Exception ex)
            {
                string errorCode = UtilityMethods.GetErrorCode(ex);
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    // The same status object is resent after the token refresh.
                    return AddWorkItemStatus(userInfo, workItemId, status, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkItemStatusesApi)}.{nameof(WorkItemStatusesApi.AddStatus)}: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }
        #endregion

        #region WorkItemAttachments

        /// <summary>
        /// Calls the WorkItemAttachments API that gets and returns a list of all files attached 
        /// to the given WorkItem. <para />
        /// Can be sorted on these keys: id, workItemId, name.
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="workItemId">The unique identifier for a specific WorkItem.</param>
        /// <param name="count">The number of iterations.</param>
        /// <returns>Returns the list of attachments.</returns>
        public static List<WorkItemAttachment> GetAttachments(UserInfo userInfo, string workItemId, int count = 0)
        {
            WorkItemAttachmentsApi workItemAttachmentsApi = GetWorkItemAttachmentApiInstance(userInfo);

            try
            {
                // Only Items of the returned data is passed back.
                return workItemAttachmentsApi.GetAttachments(userInfo, workItemId, null, null, null, null).Result.Data.Items;
            }
            catch (Exception ex)
            {
                string errorCode = UtilityMethods.GetErrorCode(ex);
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    // The retry repeats the same query with a client built from the refreshed
                    // token.
                    return GetAttachments(userInfo, workItemId, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkItemAttachmentsApi)}.{nameof(WorkItemAttachmentsApi.GetAttachments)}: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Calls the WorkItemAttachments API that attaches a file to the WorkItem.
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="workItemId">The unique identifier for a specific WorkItem.</param>
        /// <param name="attachments">Path to the file to be attached.</param>
        /// <param name="count">The number of iterations.</param>
        public static async Task AttachFiles(UserInfo userInfo, Guid? workItemId, List<string> attachments, int count = 0)
        {
            WorkItemAttachmentsApi workItemAttachmentsApi = GetWorkItemAttachmentApiInstance(userInfo);

            try
            {
                // A null or empty list does nothing: the server is not contacted and the method
                // returns normally.
                if (attachments != null && (attachments.Count > 0))
                {
                    // Every file is opened before the upload starts. A missing or locked path
                    // therefore throws before anything is sent, and the catch maps that exception
                    // like a server error.
                    List<FileStream> attachmentsList = new List<FileStream>();
                    try
                    {
                        foreach (var filePath in attachments)
                        {
                            // FileAccess.Read is enough, because the streams are only read for the
                            // upload.
                            var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                            attachmentsList.Add(fileStream);
                        }
                        // The Guid is sent as its string form.
                        await workItemAttachmentsApi.AttachFiles(userInfo, workItemId.ToString(), attachmentsList);
                    }
                    finally
                    {
                        // The streams opened so far are closed whether the upload succeeds or not.
                        foreach (FileStream attachment in attachmentsList)
                        {
                            attachment.Flush();
                            attachment.Dispose();
                            attachment.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errorCode = UtilityMethods.GetErrorCode(ex);
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    // Because the method runs again from the start, a retry reopens every path and
                    // builds a new stream list.
                    await AttachFiles(userInfo, workItemId, attachments, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkItemAttachmentsApi)}.{nameof(WorkItemAttachmentsApi.AttachFiles)}: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Calls the WorkItemAttachments API that downloads a single WorkItemAttachment
        /// from RenlaTo Server.
        /// </summary>
        /// <param name="userInfo">The user credentials to be used for accessing RenlaTo Server.</param>
        /// <param name="attachment">The attachment to be downloaded.</param>
        /// <param name="directoryPath">The directory to download the attachment into.</param>
        /// <param name="count">The number of iterations.</param>
        public static void DownloadFile(UserInfo userInfo, WorkItemAttachment attachment, string directoryPath, int count = 0)
        {
            WorkItemAttachmentsApi workItemAttachmentApi = GetWorkItemAttachmentApiInstance(userInfo);

            try
            {
                // The attachment's Id and WorkItemId select the file on the server. The local name
                // comes from output.FileName, not from attachment.
                var output = workItemAttachmentApi.ExportAttachment(userInfo, attachment.Id.ToString(), attachment.WorkItemId.ToString(), null).Result.Data;
                // Writing to disk happens inside the try, so disk errors are wrapped in
                // InvalidOperationException like server errors.
                File.WriteAllBytes(GetDownloadPath(directoryPath, output.FileName), output.Stream.ToArray());
            }
            catch (Exception ex)
            {
                string errorCode = UtilityMethods.GetErrorCode(ex);
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count++;

                    // The retry repeats both the download and the write.
                    DownloadFile(userInfo, attachment, directoryPath, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException($"Exception when calling {nameof(WorkItemAttachmentsApi)}.{nameof(WorkItemAttachmentsApi.ExportAttachment)}: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }
        #endregion

        /// <summary>
        /// This builds the local path for a server-supplied file name and keeps that path inside
        /// directoryPath.
        /// </summary>
        private static string GetDownloadPath(string directoryPath, string fileName)
        {
            // Path.GetFileName drops any directory part. For example, "../../out.csv" becomes
            // "out.csv" and "/tmp/a.pdf" becomes "a.pdf", so a server name cannot choose another
            // folder.
            string name = Path.GetFileName(fileName);
            // A null or empty result is rejected; a name ending in a separator, such as
            // "reports/", gives an empty result. "." and ".." are rejected too, because combining
            // them would name directoryPath itself or its parent.
            if (string.IsNullOrEmpty(name) || name == "." || name == "..")
                throw new InvalidOperationException($"Invalid file name received from server: {fileName}");

            // directoryPath is neither checked nor created here. A missing directory makes the
            // caller's WriteAllBytes throw inside its try.
            return Path.Combine(directoryPath, name);
        }

        #region APIInstances
        /// <summary>
        /// Each call builds a new client from userInfo's current ServerUrl, Token, certificate
        /// setting and session cookie. This is what lets a retry after RefreshToken send whatever
        /// token userInfo holds at that moment.
        /// </summary>
        private static WorkQueuesApi GetWorkQueueApiInstance(UserInfo userInfo)
        {
            return new WorkQueuesApi(userInfo.ServerUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.ServerSessionCookie);
        }

        /// <summary>
        /// The goals client is built the same way, once per attempt.
        /// </summary>
        private static WorkGoalsApi GetWorkGoalApiInstance(UserInfo userInfo)
        {
            return new WorkGoalsApi(userInfo.ServerUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.ServerSessionCookie);
        }

        /// <summary>
        /// The work item client is also rebuilt on every attempt and never cached, so a stale token
        /// is never kept between calls.
        /// </summary>
        private static WorkItemsApi GetWorkItemApiInstance(UserInfo userInfo)
        {
            return new WorkItemsApi(userInfo.ServerUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.ServerSessionCookie);
        }

        /// <summary>
        /// The attachments client is created fresh for each upload, listing or download attempt.
        /// </summary>
        private static WorkItemAttachmentsApi GetWorkItemAttachmentApiInstance(UserInfo userInfo)
        {
            return new WorkItemAttachmentsApi(userInfo.ServerUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.ServerSessionCookie);
        }

        /// <summary>
        /// The statuses client is built from the same four userInfo values as the others.
        /// </summary>
        private static WorkItemStatusesApi GetWorkItemStatusApiInstance(UserInfo userInfo)
        {
            return new WorkItemStatusesApi(userInfo.ServerUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.ServerSessionCookie);
        }

        /// <summary>
        /// The actions client serves both adding and reading the latest action, again one instance
        /// per attempt.
        /// </summary>
        private static WorkItemActionsApi GetWorkItemActionApiInstance(UserInfo userInfo)
        {
            return new WorkItemActionsApi(userInfo.ServerUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.ServerSessionCookie);
        }
        #endregion
    }
}

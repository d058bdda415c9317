/*
 * Builds the leave endpoint URLs, fills in their path and query values, and hands each request to
 * ApiRequest along with the caller's callback and errorHandler. Most reads use a callback, and a
 * few also have a form that returns ApiRequest's Task instead. Saving or updating a request that
 * has an attachment takes two steps. First the request is posted. Then, from the post's success
 * callback, the file is uploaded to the document endpoint, and the caller's callback runs only
 * after that upload finishes. Query dates are written as d/M/yyyy in the invariant culture, except
 * in the projected balance call.
 */
using Newtonsoft.Json;
using DalroLio.Core.BusinessLayer.Model.LeaveBalance;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.Summary;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace DalroLio.Core.ServiceAccessLayer.API
{
    /// <summary>
    /// Static wrappers over ApiRequest for leave balances, requests, attachments and work patterns.
    /// Every call targets ApiRequest.ApiType.DalroLio and reports failure through errorHandler.
    /// </summary>
    public static class Leave
    {
        #region Private API URLs

        const string _leaveBalanceURL = "/app/v/1/showAllLeaveTypes/{0}/leavebalance.json";
        private const string _saveNewLeaveRequestUrl = "/app/v/1/newleaverequest";
        private const string _updateLeaveRequestUrl = "/app/v/1/updateleaverequest";
        private const string _approveLeaveRequestsUrl = "/app/v/1/approveleaverequests";
        private const string _workPatternUrl = "/app/v/1/workpattern?startdate={0}&enddate={1}";
        private const string _leaveReasonsUrl = "/app/v/1/leavereasons";
        private const string _leaveTypesUrl = "/app/v/1/leavetypes";
        private const string _annualLeaveInformationUrl = "/app/v/1/annualleave";
        private const string _standardHoursPerWeekUrl = "/app/v/1/standardhoursperweek?startdate={0}&personid={1}";
        private const string _leaveRequestUrl = "/app/v/1/leaverequest";
        private const string _uploadDocumentApi = "/app/v/1/uploaddocument";
        private const string _downloadDocumentApi = "/app/v/1/downloaddocuments";
        private const string _getProjectedLeaveBalanceRequestUrl = "/app/v/2/getprojectedleavebalance";
        #endregion
        //use this use case when only the annualleaveinfo is needed.
        public static void GetAnnualLeaveInformation(
            Action<AnnualLeaveInfo> callback,
            Func<Exception, string, Boolean> errorHandler)
        {
            // Callback form of the call; the overload further down returns the Task instead and
            // takes no callback.
            ApiRequest.GetAsync<AnnualLeaveInfo>(_annualLeaveInformationUrl,
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static void GetLeaveSummary(
            bool allLeaveTypes,
            Action<IList<LeaveTypeSummary>> callback,
            Func<Exception, string, Boolean> errorHandler)
        {
            // The flag becomes the one path segment: true gives
            // /app/v/1/showAllLeaveTypes/1/leavebalance.json, and false puts 0 in that place.
            ApiRequest.GetAsync<IList<LeaveTypeSummary>>(string.Format(_leaveBalanceURL, allLeaveTypes ? 1 : 0),
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        /// <summary>
        /// The numbers, not the names, are sent as the target query value, so renumbering a member
        /// changes what the server is asked for.
        /// </summary>
        public enum LeaveRequestTarget
        {
            Self = 1,
            DirectReportees = 2,
            AllReportees = 3,
            Peers = 4,
            SpecificReportee = 5,
            All = 6
        }

        public static void GetLeaveRequests(
            LeaveRequestTarget target,
            Action<IList<LeaveRequestData>> callback,
            Func<Exception, string, Boolean> errorHandler,
            DateTime? startDate = null,
            DateTime? endDate = null)
        {
            string address = _leaveRequestUrl;

            // target is always added first, so the query is never empty and the ? is always
            // followed by a parameter. For example, DirectReportees with only a start date gives
            // leaverequest?target=2&startdate= followed by the formatted date.
            IList<string> paramList = new List<string> { string.Format("target={0}", (int)target) };
            // Each date is added only when supplied. The format pads neither day nor month, and
            // the invariant culture keeps / as the separator whatever the device culture.
            if (startDate != null)
                paramList.Add(string.Format("startdate={0}", startDate.Value.ToString("d/M/yyyy", CultureInfo.InvariantCulture)));
            if (endDate != null)
                paramList.Add(string.Format("enddate={0}", endDate.Value.ToString("d/M/yyyy", CultureInfo.InvariantCulture)));

            address += string.Format("?{0}", string.Join("&", paramList));


            ApiRequest.GetAsync<IList<LeaveRequestData>>(
                address,
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static void GetMyLeaveRequests(
            Action<IList<LeaveRequestData>> callback,
            Func<Exception, string, Boolean> errorHandler,
            DateTime? startDate = null,
            DateTime? endDate = null)
        {
            // Fixes the target to Self; GetReporteeLeaveRequests below does the same for
            // DirectReportees.
            GetLeaveRequests(LeaveRequestTarget.Self, callback, errorHandler, startDate, endDate);
        }

        public static void GetReporteeLeaveRequests(
            Action<IList<LeaveRequestData>> callback,
            Func<Exception, string, Boolean> errorHandler,
            DateTime? startDate = null,
            DateTime? endDate = null)
        {
            GetLeaveRequests(LeaveRequestTarget.DirectReportees, callback, errorHandler, startDate, endDate);
        }

        public static void SaveNewLeaveRequest(
            DalroLioLeaveRequest leaveRequest,
            Action<DalroLioLeaveRequest> callback,
            Func<Exception, string, bool> errorHandler)
        {
            // With no attachment the save is a single post, and the saved request goes straight to
            // callback.
            if (null == leaveRequest.AttachmentFileInfo)
            {
                ApiRequest.PostAsync<DalroLioLeaveRequest>(_saveNewLeaveRequestUrl, leaveRequest, callback, errorHandler, null,
                        ApiRequest.ApiType.DalroLio);
                return;
            }

            // Runs once the server has saved the request. obj is the server's copy, and its Id is
            // needed to link the uploaded document to the new request.
            Action<DalroLioLeaveRequest> handlePostAsyncSavedRequest = (obj) =>
            {
                // Metadata sent with the file: the file name, an empty description and comments,
                // and the new request's Id as LeaveRequestId.
                var uploadDocDetailJson = new StringContent(JsonConvert.SerializeObject(new
                {
                    Name = leaveRequest.AttachmentFileInfo.Name,
                    Description = string.Empty,
                    Comments = string.Empty,
                    LeaveRequestId = obj.Id
                }));

                // UploadImageFile starts the upload and returns its task; nothing blocks on it
                // here, and the continuation below handles completion.
                Task<HttpResponseMessage> uploadTask = ApiRequest.UploadImageFile(_uploadDocumentApi,
                    leaveRequest.AttachmentFileInfo, uploadDocDetailJson);

                Action<HttpResponseMessage> uploadTaskCompletedCallback = uploadResult =>
                {
                    // Only a 200 status counts as success; any other status, including other 2xx
                    // codes, takes the else branch.
                    if (uploadResult.StatusCode == HttpStatusCode.OK)
                    {
                        // On success the request is marked as having its document, and the pending
                        // file is dropped so it is not uploaded again.
                        obj.HasLeaveDocument = true;
                        obj.AttachmentErrorMessage = null;
                        obj.AttachmentFileInfo = null;
                    }
                    else
                    {
                        // uploadTask.Result is the same response as uploadResult, so the message
                        // is that response's ToString text. The file info is copied back from the
                        // caller's request so the attachment stays available for another try.
                        obj.AttachmentErrorMessage = uploadTask.Result.ToString();
                        obj.AttachmentFileInfo = leaveRequest.AttachmentFileInfo;
                    }
                    // callback runs for both outcomes; the caller tells them apart by
                    // AttachmentErrorMessage.
                    callback(obj);
                };

                // A faulted upload goes to errorHandler with the innermost exception, and callback
                // is not run, even though the request itself is already saved.
                // FromCurrentSynchronizationContext needs a synchronization context on the thread
                // running this success callback and throws InvalidOperationException if there is
                // none.
                uploadTask.ContinueWith(
                    t => { if (t.IsFaulted) errorHandler(t.Exception.GetBaseException(), t.Exception.GetBaseException().Message); else uploadTaskCompletedCallback(t.Result); },
                    TaskScheduler.FromCurrentSynchronizationContext());
            };

            ApiRequest.PostAsync<DalroLioLeaveRequest>(_saveNewLeaveRequestUrl, leaveRequest, handlePostAsyncSavedRequest, errorHandler, null,
                    ApiRequest.ApiType.DalroLio);
        }

        /// <summary>
        /// Same two-step flow as SaveNewLeaveRequest, but the server's reply is a string, so all
        /// attachment state is written onto the caller's leaveRequest instead of a returned object.
        /// </summary>
        public static void UpdateLeaveRequest(
            DalroLioLeaveRequest leaveRequest,
            Action<string> callback,
            Func<Exception, string, bool> errorHandler)
        {
            if (null == leaveRequest.AttachmentFileInfo)
            {
                ApiRequest.PostAsync<string>(_updateLeaveRequestUrl, leaveRequest, callback, errorHandler, null,
                        ApiRequest.ApiType.DalroLio);
                return;
            }

            Action<string> handleUpdateAsyncSavedRequest = (obj) =>
            {
                // The update reply carries no Id, so the document is linked through the caller's
                // own leaveRequest.Id.
                var uploadDocDetailJson = new StringContent(JsonConvert.SerializeObject(new
                {
                    Name = leaveRequest.AttachmentFileInfo.Name,
                    Description = string.Empty,
                    Comments = string.Empty,
                    LeaveRequestId = leaveRequest.Id
                }));

                Task<HttpResponseMessage> uploadTask = ApiRequest.UploadImageFile(_uploadDocumentApi,
                    leaveRequest.AttachmentFileInfo, uploadDocDetailJson);

                Action<HttpResponseMessage> uploadTaskCompletedCallback = uploadResult =>
                {
                    if (uploadResult.StatusCode == HttpStatusCode.OK)
                    {
                        leaveRequest.AttachmentErrorMessage = null;
                        leaveRequest.AttachmentFileInfo = null;
                    }
                    else
                    {
                        // On failure AttachmentFileInfo is left in place, so the file stays
                        // pending on the caller's object.
                        leaveRequest.AttachmentErrorMessage = uploadTask.Result.ToString();
                    }
                    // callback gets the server's string whatever the upload outcome; the upload
                    // result shows only through leaveRequest.AttachmentErrorMessage.
                    callback(obj);
                };

                uploadTask.ContinueWith(
                    t => { if (t.IsFaulted) errorHandler(t.Exception.GetBaseException(), t.Exception.GetBaseException().Message); else uploadTaskCompletedCallback(t.Result); },
                    TaskScheduler.FromCurrentSynchronizationContext());
            };

            ApiRequest.PostAsync<string>(_updateLeaveRequestUrl, leaveRequest, handleUpdateAsyncSavedRequest, errorHandler, null,
                ApiRequest.ApiType.DalroLio);
        }

        /// <summary>
        /// The whole list is posted in one call, and the server's reply is passed back as a string.
        /// </summary>
        public static void ApproveLeaveRequests(
            IList<DalroLioLeaveRequest> leaveRequests,
            Action<string> callback,
            Func<Exception, string, bool> errorHandler)
        {
            ApiRequest.PostAsync<string>(_approveLeaveRequestsUrl, leaveRequests, callback, errorHandler, null,
                ApiRequest.ApiType.DalroLio);
        }

        public static void GetProjectedLeaveBalance(
            DateTime asAtDate,
            int leaveTypeId,
            Action<IList<AccruedLeave>> callback,
            Func<Exception, string, bool> errorHandler,
            int leaveRequestId = 0,
            int personId = 0,
            int employeeId = 0)
        {
            // The date here is formatted as dd-M-yyyy with hyphens, padding the day but not the
            // month, unlike the d/M/yyyy used by the other calls in this class. The optional ids
            // default to 0 and are sent as 0 rather than left out.
            ApiRequest.GetAsync<IList<AccruedLeave>>(
                $"{_getProjectedLeaveBalanceRequestUrl}?effectivedate={asAtDate.ToString("dd-M-yyyy")}&leavetypeid={leaveTypeId}&leaverequestid={leaveRequestId}&personId={personId}&employeeId={employeeId}",
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static void GetWorkPatternByDay(
            DateTime startDate,
            DateTime endDate,
            Action<IList<WorkPatternByDay>> callback,
            Func<Exception, string, Boolean> errorHandler,
            int employeeId = 0)
        {
            string url = string.Format(_workPatternUrl,
                startDate.ToString("d/M/yyyy", CultureInfo.InvariantCulture),
                endDate.ToString("d/M/yyyy", CultureInfo.InvariantCulture));

            // The template already contains a ?, so employeeid is joined with &. An id of 0 is
            // treated as no employee and is left out.
            if (employeeId != 0)
                url += string.Format("&employeeid={0}", employeeId);

            ApiRequest.GetAsync<IList<WorkPatternByDay>>(
                url,
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static void GetLeaveReasons(
            Action<IList<LeaveReasonsForLeaveType>> callback,
            Func<Exception, string, Boolean> errorHandler)
        {
            ApiRequest.GetAsync<IList<LeaveReasonsForLeaveType>>(_leaveReasonsUrl,
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static void GetAvailableLeaveTypes(
            Action<IList<LeaveTypeSummary>> callback,
            Func<Exception, string, Boolean> errorHandler,
            int employeeId = 0)
        {
            string url = _leaveTypesUrl;
            // The base URL has no query yet, so the employee filter starts with ?; an id of 0
            // means no filter.
            if (employeeId != 0)
                url += string.Format("?employeeid={0}", employeeId);

            ApiRequest.GetAsync<IList<LeaveTypeSummary>>(url, callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        /// <summary>
        /// Task-returning form with no employee filter; the caller gets the list from the task, not
        /// from a callback.
        /// </summary>
        public static Task<IList<LeaveTypeSummary>> GetAvailableLeaveTypes(Func<Exception, string, bool> errorHandler)
        {
            return ApiRequest.GetAsync<IList<LeaveTypeSummary>>(_leaveTypesUrl, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static Task<AnnualLeaveInfo> GetAnnualLeaveInformation(Func<Exception, string, bool> errorHandler)
        {
            return ApiRequest.GetAsync<AnnualLeaveInfo>(_annualLeaveInformationUrl, errorHandler,
                ApiRequest.ApiType.DalroLio);
        }

        /// <summary>
        /// Returns the raw HTTP response for the document id, so the caller reads the file content
        /// from it.
        /// </summary>
        public static Task<HttpResponseMessage> DownloadLeaveRequestDocument(int documentId, Func<Exception, string, bool> errorHandler)
        {
            return ApiRequest.DownloadImageFile(_downloadDocumentApi, documentId, errorHandler);
        }

        public static void GetStandardHoursPerWeekForCurrentUser(
            DateTime startDate,
            Action<StandardHoursPerWeek> successfulCallback,
            Func<Exception, string, bool> errorHandler)
        {
            // The personid placeholder is always filled with 0, and the start date uses the same
            // d/M/yyyy invariant format.
            ApiRequest.GetAsync<StandardHoursPerWeek>(string.Format(_standardHoursPerWeekUrl, startDate.ToString("d/M/yyyy", CultureInfo.InvariantCulture), 0),
                successfulCallback,
                errorHandler, ApiRequest.ApiType.DalroLio);
        }
    }
}

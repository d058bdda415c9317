/*
 * Runs the client's static ApiRequest plumbing against a fresh ApiServer and checks how failures
 * reach the error callback. It covers an unauthenticated call, a reachability check that vetoes a
 * request, and ProcessTasks joining several request tasks. Fail runs a call that must fail and
 * gives back the exception and message its error callback received.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using DalroLio.Core.BusinessLayer.Model.LeaveBalance;
using DalroLio.Core.BusinessLayer.Model.Navigation;
using DalroLio.Core.ServiceAccessLayer.API;
using Xunit;
using static DalroLio.Tests.Api.ApiServer;

namespace DalroLio.Tests.Api
{
    public class ApiRequestTests : IDisposable
    {
        /// <summary>
        /// The server's 401 must carry this text both as the handler's message and as the
        /// WebException's own message.
        /// </summary>
        private const string SessionExpired = "Your session has expired. Please log in again.";
        private readonly ApiServer _server = new ApiServer();

        public void Dispose() => _server.Dispose();

        [Fact]
        public void NoSession_ReachesTheErrorHandlerAsA401ProtocolError()
        {
            // No SignIn comes first, so the request goes out without a session.
            var (error, message) = Fail<DalroLioAccessInfo>((ok, fail) => Navigation.GetDalroLioAccessInfo(ok, fail));

            var web = Assert.IsType<WebException>(error);
            Assert.Equal(WebExceptionStatus.ProtocolError, web.Status);
            Assert.Equal(HttpStatusCode.Unauthorized, Assert.IsType<HttpWebResponse>(web.Response).StatusCode);
            Assert.Equal((SessionExpired, SessionExpired), (message, web.Message));
        }

        [Fact]
        public void UnreachableNetwork_StopsTheRequestBeforeItIsSent()
        {
            // The replacement reports through the handler itself and returns false, so the request
            // ends with that message.
            ApiRequest.IsReachable = handler =>
            {
                handler(null, "No internet connection.");
                return false;
            };

            var (_, message) = Fail<string>((ok, error) => Authorize.LoginWithPassword("alice", Password, ok, error));

            Assert.Equal("No internet connection.", message);
            // The server recorded no session, so the login never reached it.
            Assert.Empty(_server.State.Sessions);
        }

        [Fact]
        public void ProcessTasks_CallsBackWithTheSameTasksOnceAllSucceeded()
        {
            _server.SignIn("alice");
            // gate keeps the second task pending, giving ProcessTasks something unfinished to wait
            // on.
            var gate = new TaskCompletionSource<bool>();
            var tasks = new Task[] { Leave.GetAvailableLeaveTypes((e, m) => true), gate.Task };
            var done = new TaskCompletionSource<Task[]>();

            ApiRequest.ProcessTasks(tasks, all => done.SetResult(all), (e, m) => done.TrySetException(e));
            // The gate is still open for these 500 ms, so a callback now would mean ProcessTasks
            // did not wait for every task.
            var calledEarly = done.Task.Wait(500);
            gate.SetResult(true);

            Assert.False(calledEarly);
            Assert.Same(tasks, done.Task.Result);
            // The array handed back is the one passed in, so the first task's result can be read
            // from it.
            Assert.Equal(3, ((Task<IList<LeaveTypeSummary>>)tasks[0]).Result.Count);
        }

        [Fact]
        public void ProcessTasks_GivesTheErrorInsteadWhenATaskFails()
        {
            // Without a session both requests are refused.
            var tasks = new Task[] { Leave.GetAvailableLeaveTypes((e, m) => true), Leave.GetAnnualLeaveInformation((e, m) => true) };

            var (error, message) = Fail<Task[]>((ok, fail) => ApiRequest.ProcessTasks(tasks, ok, fail));

            Assert.Equal(SessionExpired, message);
            Assert.IsType<WebException>(error);
        }
    }
}

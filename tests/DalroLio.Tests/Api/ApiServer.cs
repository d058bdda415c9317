using System;
using System.Threading.Tasks;
using System.Xml.Linq;
using DalroLio.Core.BusinessLayer.Model.MFA;
using DalroLio.Core.ServiceAccessLayer.API;
using DalroLio.Server;
using Microsoft.AspNetCore.Builder;

namespace DalroLio.Tests.Api
{
    /// <summary>
    /// Starts the server replacement in-process on a free loopback port, with fresh seeded state, and
    /// points ApiRequest at it through the BaseUrl app setting.
    /// </summary>
    public sealed class ApiServer : IDisposable
    {
        public const string Password = "Passw0rd!";
        private readonly WebApplication _app = ServerHost.Start("http://127.0.0.1:0");

        public ApiServer()
        {
            ConfigurationManager.ReadSettingsFromXml(XDocument.Parse(
                $"<configuration><appSettings><add key=\"BaseUrl\" value=\"{ServerHost.BaseUrl(_app)}\" /></appSettings></configuration>"));
            ApiRequest.BaseUrl = ApiRequest.Username = ApiRequest.Token = ApiRequest.MfaToken = null;
            ApiRequest.IsReachable = null;
        }

        public State State => ServerHost.StateOf(_app);

        /// <summary>
        /// Signs in as the app does (environment, password), then passes two-factor by the
        /// authenticator's current code when the user has one.
        /// </summary>
        public void SignIn(string username)
        {
            ApiRequest.BaseUrl = null;
            ApiRequest.MfaToken = null;
            ApiRequest.BaseUrl = Call<string>((ok, error) => Authorize.GetEnvironment(username, ok, error));
            ApiRequest.Token = Call<string>((ok, error) => Authorize.LoginWithPassword(username, Password, ok, error));
            var secret = State.User(username).TotpSecret;
            if (secret != null)
            {
                var code = new AuthOfflineCode { UserName = username, TimeBasedToken = Totp.Code(secret, DateTimeOffset.UtcNow) };
                ApiRequest.MfaToken = Call<MfaResponse>((ok, error) => MFA.MfaAuthOffline(code, ok, error)).MfaToken;
            }
        }

        /// <summary>
        /// Runs a callback-style API call and waits for its answer; an error fails with the message.
        /// </summary>
        public static T Call<T>(Action<Action<T>, Func<Exception, string, bool>> call)
        {
            var result = Wait<T>(call);
            return result.Error == null ? result.Value : throw new Exception(result.Message, result.Error);
        }

        /// <summary>
        /// Runs a call that must fail; gives the error and message the error handler received.
        /// </summary>
        public static (Exception Error, string Message) Fail<T>(Action<Action<T>, Func<Exception, string, bool>> call)
        {
            var result = Wait<T>(call);
            return result.Error != null || result.Message != null ? (result.Error, result.Message) : throw new Exception("The call succeeded: " + result.Value);
        }

        private static (T Value, Exception Error, string Message) Wait<T>(Action<Action<T>, Func<Exception, string, bool>> call)
        {
            var done = new TaskCompletionSource<(T, Exception, string)>(TaskCreationOptions.RunContinuationsAsynchronously);
            call(value => done.TrySetResult((value, null, null)), (error, message) => done.TrySetResult((default, error ?? new Exception(message), message)));
            return done.Task.Wait(TimeSpan.FromSeconds(20)) ? done.Task.Result : throw new TimeoutException();
        }

        public void Dispose()
        {
            _app.StopAsync().Wait();
            _app.DisposeAsync().AsTask().Wait();
        }
    }
}

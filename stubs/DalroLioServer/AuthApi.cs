// Stand-in replacement for the DalroLio server: sign-in, sessions, two-factor, access and app version.
using System.Security.Cryptography;
using System.Text;
using static DalroLio.Server.Reply;

namespace DalroLio.Server
{
    public class MfaBody { public string DeviceModel, OperatingSystem, UserCode, DeviceId, DeviceCode, OTP, UserName, TimeBasedToken; }

    public static class AuthApi
    {
        /// <summary>
        /// The code a device proves itself with: Base64(SHA1(token + deviceId)), token "" at registration.
        /// </summary>
        public static string DeviceCode(string token, string deviceId) => Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes((token ?? "") + deviceId)));

        public static void Map(RouteGroupBuilder api, State s)
        {
            api.MapGet("/1/environment.json", (HttpRequest r) =>
                s.User(r.Headers["x-username"]) == null ? Error("Incorrect username or password.") : Text($"{r.Scheme}://{r.Host}{ServerHost.ApiRoot}"));

            api.MapPost("/1/login.json", (HttpRequest r) =>
            {
                var u = s.User(r.Headers["x-username"]);
                string password = r.Headers["x-password"], pin = r.Headers["x-pin"], touchId = r.Headers["x-touchid-token"];
                if (pin != null && password == null && (u == null || u.Pin != pin))
                    return Error("Incorrect PIN. Please try again.");
                if (touchId != null && (u == null || u.TouchIdToken == null || u.TouchIdToken != touchId))
                    return Error("Fingerprint login is no longer valid. Please log in with your password.");
                if (pin == null && touchId == null && (u == null || u.Password != password))
                    return Error("Incorrect username or password.");
                var session = new Session { Token = State.NewToken(), User = u };
                s.Sessions[session.Token] = session;
                return Text(session.Token);
            });

            api.MapPost("/1/touchid", (HttpContext c, bool enable) =>
            {
                var u = User(c);
                u.TouchIdToken = enable ? State.NewToken() : null;
                return Text(u.TouchIdToken ?? "");
            });

            api.MapPost("/1/changepassword.json", (HttpContext c) =>
            {
                var u = User(c);
                string oldPassword = c.Request.Headers["x-oldpassword"], newPassword = c.Request.Headers["x-newpassword"];
                if (u.Password != oldPassword) return Error("Your current password is incorrect.");
                if (newPassword == null || newPassword.Length < 8 || !newPassword.Any(char.IsDigit))
                    return Error("The new password must be at least 8 characters long and contain a digit.");
                u.Password = newPassword;
                return Text("Your password has been changed.");
            });

            api.MapPost("/1/changepin.json", (HttpContext c) =>
            {
                var u = User(c);
                string pin = c.Request.Headers["x-pin"], password = c.Request.Headers["x-password"];
                if (u.Password != password) return Error("Incorrect password.");
                if (pin == null || pin.Length != 4 || !pin.All(char.IsDigit)) return Error("The PIN must be 4 digits.");
                u.Pin = pin;
                return Text("Your PIN has been changed.");
            });

            api.MapPost("/1/logout.json", (HttpContext c) =>
            {
                s.Sessions.Remove(Session(c).Token);
                return Text("Logged out.");
            });

            api.MapGet("/1/latestmypayversion", () => Text(s.LatestVersion));

            api.MapGet("/1/DalroLioAccess", (HttpContext c) =>
            {
                var u = User(c);
                var reportees = s.DirectReportees(u).ToList();
                return Results.Json(new
                {
                    HasApproveLeave = reportees.Count > 0 || s.ProxyReportees(u, State.Today, State.Today).Any(),
                    HasMyLeave = u.Leave.Count > 0,
                    PersonalDetailsFormTemplateId = s.Company.PersonalDetailsTemplateId,
                    HasAccessToDocumentCapture = s.Company.DocumentCapture,
                    HasAccessToViewReporteePersonalDetails = reportees.Count > 0,
                    PayrollDetailsFormTemplatedId = s.Company.PayrollDetailsTemplateId,
                    HasAccessToNewTimesheets = s.Company.NewTimesheets,
                    HasApproveTimesheet = reportees.Any(p => s.PayGroup(p).UseTimesheets),
                    HasMyTimesheet = s.PayGroup(u).UseTimesheets,
                    s.Company.EnableLeaveHoursIfNoWorkPattern,
                    HasAccessToPersonalDetails = true
                });
            });

            api.MapGet("/1/mfa/setup", (HttpContext c) =>
            {
                var u = User(c);
                var none = u.Requires2FA && u.Device == null && u.TotpSecret == null;
                return Results.Json(new
                {
                    u.Requires2FA, HasRegisteredDevice = u.Device != null, IsSetupRequired = none, IsFirstSetup = none,
                    HasSetupSecurityQuestions = false, HasSetupAuthenticator = u.TotpSecret != null, IsEmployee = true
                });
            });

            api.MapPost("/1/mfa/auth", (HttpContext c, MfaBody b) =>
            {
                var u = User(c);
                if (!string.Equals(b.UserCode, u.Username, StringComparison.OrdinalIgnoreCase)) return Results.Json(new { Result = false });
                return ProveDevice(u, b, () => Session(c).MfaToken = State.NewToken());
            });

            api.MapPost("/1/mfa/authoffline", (HttpContext c, MfaBody b) =>
            {
                var u = User(c);
                if (!string.Equals(b.UserName, u.Username, StringComparison.OrdinalIgnoreCase) || !Totp.Verify(u.TotpSecret, b.TimeBasedToken, DateTimeOffset.UtcNow))
                    return Results.Json(new { Result = false });
                return Results.Json(new { Result = true, MfaToken = Session(c).MfaToken = State.NewToken() });
            });

            api.MapPost("/1/mfa/registerdevice", (HttpContext c, MfaBody b) =>
            {
                var u = User(c);
                if (u.Device != null) return Error("A device is already registered for this account. Deregister it before registering another.");
                if (string.IsNullOrEmpty(b.DeviceId) || b.DeviceCode != DeviceCode("", b.DeviceId)) return Error("The device code is not valid.");
                u.Device = new MfaDevice { DeviceId = b.DeviceId, DeviceModel = b.DeviceModel, OperatingSystem = b.OperatingSystem, SecureAuthId = Guid.NewGuid(), RegisteredDate = DateTime.Now, Token = State.NewToken() };
                return Results.Json(new { Result = true, u.Device.Token, MfaToken = Session(c).MfaToken = State.NewToken() });
            });

            // Approving a sign-in made on the web: no session needed, the registered device proves itself.
            api.MapPost("/1/mfa/approveauth", (MfaBody b) =>
            {
                var u = s.User(b.UserCode);
                var request = s.LoginRequests.FirstOrDefault(x => x.Username == u?.Username && x.Otp == b.OTP && x.Status == "Pending");
                if (request == null) return Results.Json(new { Result = false });
                return ProveDevice(u, b, () => { request.Status = "Approved"; return null; });
            });

            api.MapGet("/1/mfa/authdevices", (HttpContext c) =>
            {
                var d = User(c).Device;
                return d == null ? Results.Text("null", "application/json") : Results.Json(new
                {
                    d.DeviceModel, d.OperatingSystem, d.SecureAuthId, RegisteredDateUnixTimeStamp = new DateTimeOffset(d.RegisteredDate).ToUnixTimeMilliseconds()
                });
            });

            api.MapPut("/1/mfa/user/{username}/deregisterdevice/{id}", (HttpContext c, string username, Guid id) =>
            {
                var u = User(c);
                if (!string.Equals(username, u.Username, StringComparison.OrdinalIgnoreCase)) return Error("Access denied", 403);
                if (u.Device?.SecureAuthId != id) return Error("Device not found.", 404);
                u.Device = null;
                return Text("The device has been deregistered.");
            });
        }

        /// <summary>
        /// A known device with a stale code gets its current token back to retry with; a good code
        /// rotates the token.
        /// </summary>
        static IResult ProveDevice(Person u, MfaBody b, Func<string> onSuccess)
        {
            var d = u?.Device;
            if (d == null || d.DeviceId != b.DeviceId) return Results.Json(new { Result = false });
            if (b.DeviceCode != DeviceCode(d.Token, d.DeviceId)) return Results.Json(new { Result = false, d.Token });
            d.Token = State.NewToken();
            return Results.Json(new { Result = true, d.Token, MfaToken = onSuccess() });
        }
    }
}

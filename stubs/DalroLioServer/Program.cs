// Stand-in replacement for the DalroLio REST server: the host, session checks and routes.
using System.Text.Json;
using Microsoft.AspNetCore.Http.Json;

namespace DalroLio.Server
{
    public static class Program
    {
        public static void Main(string[] args) => ServerHost.Create(args).Run();
    }

    /// <summary>
    /// Builds the server over a fresh state loaded from seed.json. Start runs it in-process (port 0 picks
    /// a free port) and BaseUrl gives the address the app's ApiRequest uses.
    /// </summary>
    public static class ServerHost
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";
        public const string ApiRoot = "/1/api";
        static readonly string[] OpenPaths = { "/app/v/1/environment.json", "/app/v/1/login.json", "/app/v/1/latestmypayversion", "/app/v/1/mfa/approveauth" };

        public static WebApplication Start(string url)
        {
            var app = Create(new[] { "--urls", url });
            app.Start();
            return app;
        }

        public static string BaseUrl(WebApplication app) => app.Urls.First() + ApiRoot;

        public static State StateOf(WebApplication app) => app.Services.GetRequiredService<State>();

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (builder.Configuration["urls"] == null)
                builder.WebHost.UseUrls(DefaultUrl);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.Configure<JsonOptions>(o => Json.Configure(o.SerializerOptions));
            var state = State.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            builder.Services.AddSingleton(state);
            var app = builder.Build();
            var gate = new SemaphoreSlim(1);

            // One request at a time over the shared state; the session token (x-token) is checked here,
            // and a user who needs two-factor sign-in must also carry the MFA token (x-mfa-token).
            app.Use(async (ctx, next) =>
            {
                await gate.WaitAsync();
                try
                {
                    var path = ctx.Request.Path.Value ?? "";
                    if (path.StartsWith(ApiRoot, StringComparison.OrdinalIgnoreCase) && !OpenPaths.Any(p => path.EndsWith(p, StringComparison.OrdinalIgnoreCase)))
                    {
                        var session = state.SessionOf(ctx.Request.Headers["x-token"]);
                        if (session == null)
                        {
                            ctx.Response.StatusCode = 401;
                            await ctx.Response.WriteAsync("Your session has expired. Please log in again.");
                            return;
                        }
                        if (session.User.Requires2FA && (session.MfaToken == null || session.MfaToken != ctx.Request.Headers["x-mfa-token"]) && !path.Contains("/mfa/") && !path.EndsWith("/logout.json"))
                        {
                            ctx.Response.StatusCode = 401;
                            await ctx.Response.WriteAsync("Two-factor authentication is required.");
                            return;
                        }
                        ctx.Items["session"] = session;
                    }
                    await next();
                }
                catch (FormatException e)
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.WriteAsync(e.Message);
                }
                finally { gate.Release(); }
            });

            var api = app.MapGroup(ApiRoot + "/app/v");
            AuthApi.Map(api, state);
            LeaveApi.Map(api, state);
            PayApi.Map(api, state);
            TimesheetApi.Map(api, state);
            return app;
        }
    }

    /// <summary>
    /// Plain-text answers and errors (ApiRequest hands the body text to the app as the message).
    /// </summary>
    public static class Reply
    {
        public static IResult Text(string text) => Results.Text(text, "text/plain");
        public static IResult Error(string message, int status = 400) => Results.Text(message, "text/plain", statusCode: status);
        public static Session Session(HttpContext c) => (Session)c.Items["session"];
        public static Person User(HttpContext c) => Session(c).User;

        /// <summary>
        /// Dates as Core puts them in URLs: d/M/yyyy, dd-MM-yyyy, dd-M-yyyy or yyyy-MM-dd.
        /// </summary>
        public static DateTime Date(string text) =>
            DateTime.ParseExact(text ?? "", new[] { "d/M/yyyy", "d-M-yyyy", "yyyy-MM-dd" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);

        public static DateTime Day(DateTime d) => DateTime.SpecifyKind(d.Date, DateTimeKind.Unspecified);
    }

    /// <summary>
    /// PascalCase JSON, read case-insensitively, with public fields included.
    /// </summary>
    public static class Json
    {
        public static readonly JsonSerializerOptions Options = Configure(new JsonSerializerOptions());

        public static JsonSerializerOptions Configure(JsonSerializerOptions o)
        {
            o.PropertyNamingPolicy = null;
            o.PropertyNameCaseInsensitive = true;
            o.IncludeFields = true;
            return o;
        }
    }
}

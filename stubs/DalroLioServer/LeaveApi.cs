// Stand-in replacement for the DalroLio server: summary, leave, proxies and public holidays.
using System.Text.Json;
using static DalroLio.Server.Reply;

namespace DalroLio.Server
{
    public class LeaveBody
    {
        public decimal AmountTaken, LeaveDays;
        public string Comment, Status, Unit;
        public int EmployeeId, Id;
        public DateTime StartDate, EndDate;
        public LeaveReasonBody LeaveReason;
        public LeaveTypeBody LeaveTypeSummary;
        public bool HasRemovedDocument;
    }

    public class LeaveReasonBody { public string Name; public decimal Value; }
    public class LeaveTypeBody { public int LeaveTypeId; }
    public class ProxyBody { public DateTime StartDate, EndDate; public int ProxyPersonId; }

    public static class LeaveApi
    {
        public static void Map(RouteGroupBuilder api, State s)
        {
            api.MapGet("/1/relevantdate/{date}/showAllLeaveTypes/{all}/summary.json", (HttpContext c, string date, int all) =>
            {
                var u = User(c);
                return Results.Json(new
                {
                    HeaderLeaveTypeId = s.LeaveTypesOf(u).FirstOrDefault(t => t.IsDefault)?.Id ?? 0,
                    LeaveSummaries = s.LeaveTypesOf(u).Where(t => all == 1 || t.ShowBalance).Select(t => s.LeaveTypeSummary(u, t)),
                    NextPayDateInfo = NextPayDate(s, u, Date(date))
                });
            });

            api.MapGet("/1/relevantdate/{date}/nextpaydate.json", (HttpContext c, string date) => Results.Json(NextPayDate(s, User(c), Date(date))));

            api.MapGet("/1/annualleave", (HttpContext c) =>
            {
                var u = User(c);
                var t = s.LeaveTypesOf(u).FirstOrDefault(t => t.IsDefault);
                if (t == null) return Error("No annual leave found.", 404);
                var balance = s.Balance(u, t.Id, State.Today, false);
                return Results.Json(new
                {
                    Balance = balance, EffectiveDate = State.Today, t.Entitlement, t.Unit, AlternativeUnit = t.AlternativeUnit ?? "",
                    BalanceInAlternativeUnit = t.Unit == "Weeks" && t.AlternativeUnit == "Hours" ? Math.Round(balance * u.HoursPerWeek, 2) : 0
                });
            });

            api.MapGet("/1/showAllLeaveTypes/{all}/leavebalance.json", (HttpContext c, int all) =>
                Results.Json(s.LeaveTypesOf(User(c)).Where(t => all == 1 || t.ShowBalance).Select(t => s.LeaveTypeSummary(User(c), t))));

            api.MapGet("/1/leavetypes", (HttpContext c, int? employeeid) =>
            {
                var p = Subject(s, User(c), employeeid);
                if (p == null) return Error("Access denied", 403);
                return Results.Json(s.LeaveTypesOf(p).Select(t => s.LeaveTypeSummary(p, t)));
            });

            api.MapGet("/1/leavereasons", () => Results.Json(s.LeaveTypes.Where(t => t.Reasons != null).Select(t => new { LeaveTypeId = t.Id, LeaveReasons = t.Reasons })));

            api.MapGet("/1/leaverequest", (HttpContext c, int target, string startdate, string enddate) =>
            {
                var u = User(c);
                var from = startdate == null ? State.Today.AddMonths(-1) : Date(startdate);
                var to = enddate == null ? State.Today.AddMonths(2) : Date(enddate);
                var proxied = s.ProxyReportees(u, from, to).ToList();
                var people = target switch
                {
                    1 => new List<Person> { u },
                    2 => s.DirectReportees(u).Union(proxied).ToList(),
                    3 or 5 => s.AllReportees(u).Union(proxied).ToList(),
                    4 => s.People.Where(p => p != u && p.ManagerPersonId != 0 && p.ManagerPersonId == u.ManagerPersonId).ToList(),
                    _ => s.People
                };
                return Results.Json(people.Select(p => new
                {
                    p.EmployeeId, p.EmployeeCode, EmployeeName = p.DisplayName, IsProxyReportee = proxied.Contains(p) && !s.Manages(u, p),
                    LeaveRequests = s.LeaveRequests.Where(r => r.EmployeeId == p.EmployeeId && (r.StartDate <= to && r.EndDate >= from || startdate == null && r.Status == LeaveStatus.Pending))
                        .OrderBy(r => r.StartDate).Select(r => Info(s, r))
                }));
            });

            api.MapPost("/1/newleaverequest", (HttpContext c, LeaveBody b) =>
            {
                var u = User(c);
                var p = Subject(s, u, b.EmployeeId);
                if (p == null) return Error("Access denied", 403);
                var r = new LeaveRequest { EmployeeId = p.EmployeeId, Status = LeaveStatus.Pending, IsProxyRequest = p != u };
                var error = Apply(s, r, p, b);
                if (error != null) return Error(error);
                r.Id = s.NextId();
                s.LeaveRequests.Add(r);
                var manager = s.PersonById(p.ManagerPersonId);
                if (manager != null && manager != u)
                    s.Notify(manager, "PendingLeave", "Leave requested", $"{p.DisplayName} has requested {s.LeaveType(r.LeaveTypeId).Name} from {r.StartDate:d MMM yyyy} to {r.EndDate:d MMM yyyy}.");
                return Results.Json(Info(s, r));
            });

            api.MapPost("/1/updateleaverequest", (HttpContext c, LeaveBody b) =>
            {
                var u = User(c);
                var r = s.LeaveRequests.FirstOrDefault(x => x.Id == b.Id);
                if (r == null) return Error("Leave request not found.", 404);
                var p = s.Employee(r.EmployeeId);
                var status = LeaveStatus.Parse(b.Status) ?? r.Status;
                var approver = s.MayApprove(u, p);
                if (p != u && !approver || status == LeaveStatus.Approved && r.Status != LeaveStatus.Approved && !approver) return Error("Access denied", 403);
                if (status == LeaveStatus.Pending && r.Status != LeaveStatus.Pending) return Error("Only a pending leave request can be changed.");
                // The app sends the whole request with its status: a pending request's edits, or the
                // comment typed with a new status, are stored with it.
                if (r.Status == LeaveStatus.Pending || status != r.Status)
                {
                    var error = Apply(s, r, p, b);
                    if (error != null) return Error(error);
                }
                if (b.HasRemovedDocument)
                {
                    s.Documents.RemoveAll(d => d.Id == r.DocumentId);
                    r.DocumentId = 0;
                }
                SetStatus(s, u, r, status);
                return Text("The leave request has been updated.");
            });

            api.MapPost("/1/uploaddocument", async (HttpContext c) =>
            {
                var form = await c.Request.ReadFormAsync();
                var file = form.Files["file"];
                var details = JsonSerializer.Deserialize<JsonElement>(form["details"].ToString());
                var r = s.LeaveRequests.FirstOrDefault(x => x.Id == details.GetProperty("LeaveRequestId").GetInt32());
                if (file == null || r == null) return Error("The leave request or its file is missing.");
                if (!MaySee(s, User(c), r)) return Error("Access denied", 403);
                using var bytes = new MemoryStream();
                await file.CopyToAsync(bytes);
                var doc = new Document { Id = s.NextId(), LeaveRequestId = r.Id, Name = file.FileName, ContentType = file.ContentType, Bytes = bytes.ToArray() };
                s.Documents.RemoveAll(d => d.Id == r.DocumentId);
                s.Documents.Add(doc);
                r.DocumentId = doc.Id;
                return Text("The document has been uploaded.");
            });

            api.MapGet("/1/downloaddocuments/{id}", (HttpContext c, int id) =>
            {
                var doc = s.Documents.FirstOrDefault(d => d.Id == id);
                if (doc == null) return Error("Document not found.", 404);
                if (!MaySee(s, User(c), s.LeaveRequests.First(r => r.Id == doc.LeaveRequestId))) return Error("Access denied", 403);
                return Results.Bytes(doc.Bytes, doc.ContentType ?? "application/octet-stream", doc.Name);
            });

            // An approver approves or withdraws several requests at once; nothing changes unless all may.
            api.MapPost("/1/approveleaverequests", (HttpContext c, List<LeaveBody> list) =>
            {
                var u = User(c);
                var changes = new List<(LeaveRequest, string)>();
                foreach (var b in list)
                {
                    var r = s.LeaveRequests.FirstOrDefault(x => x.Id == b.Id);
                    if (r == null) return Error("Leave request not found.", 404);
                    var p = s.Employee(r.EmployeeId);
                    var status = LeaveStatus.Parse(b.Status);
                    if (!s.MayApprove(u, p)) return Error($"You may not approve leave for {p.DisplayName}.", 403);
                    if (status == null || status == LeaveStatus.Approved && r.Status != LeaveStatus.Pending || status == LeaveStatus.Withdrawn && r.Status == LeaveStatus.Withdrawn)
                        return Error($"The leave request of {p.DisplayName} from {r.StartDate:d MMM yyyy} is already {r.Status.ToLowerInvariant()}.");
                    changes.Add((r, status));
                }
                foreach (var (r, status) in changes) SetStatus(s, u, r, status);
                return Text($"{changes.Count} leave request(s) updated.");
            });

            api.MapGet("/2/getprojectedleavebalance", (HttpContext c, string effectivedate, int leavetypeid, int leaverequestid, int employeeId) =>
            {
                var p = Subject(s, User(c), employeeId);
                if (p == null) return Error("Access denied", 403);
                var t = s.LeaveType(leavetypeid);
                var date = Date(effectivedate);
                if (t == null || !t.ShowBalance) return Results.Json(Array.Empty<object>());
                return Results.Json(new[] { new { EffectiveDate = date.ToString("dd/MM/yyyy"), LeaveBalance = s.Balance(p, t.Id, date, true, leaverequestid), t.Unit } });
            });

            api.MapGet("/1/workpattern", (HttpContext c, string startdate, string enddate, int? employeeid) =>
            {
                var p = Subject(s, User(c), employeeid);
                if (p == null) return Error("Access denied", 403);
                return Results.Json(s.WorkDays(p, Date(startdate), Date(enddate)).Select(d => new { AtDate = d.Date.ToString("yyyy-MM-dd"), Days = 1, d.Hours }));
            });

            api.MapGet("/1/standardhoursperweek", (HttpContext c) => Results.Json(new { Hours = User(c).HoursPerWeek }));

            api.MapGet("/1/availableproxy", (HttpContext c, string startdate, string enddate) =>
                Results.Json(ProxyCandidates(s, User(c), Date(startdate), Date(enddate)).Select(p => new { p.EmployeeCode, p.FirstName, p.LastName, p.PersonId })));

            api.MapPost("/1/assignproxy", (HttpContext c, ProxyBody b) =>
            {
                var u = User(c);
                var proxy = ProxyCandidates(s, u, Day(b.StartDate), Day(b.EndDate)).FirstOrDefault(p => p.PersonId == b.ProxyPersonId);
                if (b.EndDate.Date < b.StartDate.Date) return Error("The end date must not be before the start date.");
                if (proxy == null) return Error("The selected person cannot approve on your behalf for these dates.");
                s.Proxies.Add(new Proxy { OwnerPersonId = u.PersonId, ProxyPersonId = proxy.PersonId, StartDate = Day(b.StartDate), EndDate = Day(b.EndDate) });
                s.Notify(proxy, "AssignedAsProxy", "Assigned as proxy", $"{u.DisplayName} has made you their proxy approver from {b.StartDate:d MMM yyyy} to {b.EndDate:d MMM yyyy}.");
                return Text($"{proxy.DisplayName} has been assigned as your proxy.");
            });

            api.MapGet("/1/countries.json", (HttpContext c) => Results.Json(s.Countries.Select(x => new { x.Name, x.Code, Default = x.Code == User(c).Country })));

            api.MapGet("/1/countries/{code}/publicholidays", (string code, string relevantdate) =>
            {
                if (!s.Countries.Any(x => x.Code == code)) return Error("Country not found.", 404);
                var year = Date(relevantdate).Year;
                return Results.Json(Enumerable.Range(year - 1, 3).SelectMany(y => s.HolidaysIn(code, y)).OrderBy(h => h.Date)
                    .Select(h => new { AtDate = h.Date.ToString("yyyy-MM-dd"), h.Holiday.Name, h.Transferred, h.Holiday.Custom, h.Holiday.Regional }));
            });
        }

        static object NextPayDate(State s, Person u, DateTime date)
        {
            var g = s.PayGroup(u);
            var index = s.PeriodIndex(g, date);
            var end = s.PeriodStart(g, index + 1).AddDays(-1);
            return new { NextDCDate = end.AddDays(g.DcOffsetDays), NextPPEDate = end, PayFrequency = g.Frequency, PPStartDate = s.PeriodStart(g, index) };
        }

        /// <summary>
        /// A request as the app lists and saves it; the projected balance is the one at its end date
        /// before it is taken.
        /// </summary>
        static object Info(State s, LeaveRequest r)
        {
            var p = s.Employee(r.EmployeeId);
            var t = s.LeaveType(r.LeaveTypeId);
            var projected = s.Balance(p, t.Id, r.EndDate, true, r.Id);
            // In the request's own unit, as the app reads it: hours for a Weeks type taken in hours.
            if (t.Unit == "Weeks" && r.Unit == "Hours") projected = Math.Round(projected * p.HoursPerWeek, 2);
            var reason = t.Reasons?.FirstOrDefault(x => x.Value == r.ReasonValue);
            return new
            {
                r.AmountTaken, r.Comment, r.DocumentId, r.EmployeeId, EmployeeName = p.DisplayName, r.EndDate, FutureLeaveBalance = projected,
                FutureLeaveBalanceAsAtDate = r.EndDate.ToString("dd/MM/yyyy"), HasLeaveDocument = r.DocumentId != 0, HasProjectedLeaveBalance = t.ShowBalance,
                HasRemovedDocument = false, r.Id, r.IsProxyRequest, r.LeaveDays, LeaveReason = reason, LeaveTypeSummary = s.LeaveTypeSummary(p, t),
                PaymentStatus = r.Status == LeaveStatus.Approved && r.EndDate < State.Today ? "Paid" : "Unpaid", ProjectedLeaveBalance = projected,
                r.StartDate, r.Status, r.Unit
            };
        }

        /// <summary>
        /// Checks and copies the editable fields of a request; answers the error text, or null.
        /// </summary>
        static string Apply(State s, LeaveRequest r, Person p, LeaveBody b)
        {
            var t = s.LeaveTypesOf(p).FirstOrDefault(x => x.Id == b.LeaveTypeSummary?.LeaveTypeId);
            if (t == null) return "This leave type is not available.";
            if (b.EndDate.Date < b.StartDate.Date) return "The end date must not be before the start date.";
            if (b.AmountTaken <= 0) return "The amount of leave must be more than zero.";
            if (s.LeaveRequests.Any(x => x != r && x.EmployeeId == p.EmployeeId && x.Status != LeaveStatus.Withdrawn && x.StartDate <= b.EndDate.Date && x.EndDate >= b.StartDate.Date))
                return "There is already a leave request for these dates.";
            (r.LeaveTypeId, r.StartDate, r.EndDate, r.AmountTaken, r.LeaveDays) = (t.Id, Day(b.StartDate), Day(b.EndDate), b.AmountTaken, b.LeaveDays);
            (r.Unit, r.Comment, r.ReasonValue) = (b.Unit ?? (t.Unit == "Days" ? "Days" : "Hours"), b.Comment, b.LeaveReason?.Value);
            return null;
        }

        /// <summary>
        /// Applies a status and tells the other side: the employee's manager of the employee's own
        /// changes, the employee of an approver's.
        /// </summary>
        static void SetStatus(State s, Person by, LeaveRequest r, string status)
        {
            var p = s.Employee(r.EmployeeId);
            var type = s.LeaveType(r.LeaveTypeId).Name;
            var was = r.Status;
            r.Status = status;
            if (p == by)
            {
                var manager = s.PersonById(p.ManagerPersonId);
                if (manager != null)
                    s.Notify(manager, status == LeaveStatus.Withdrawn ? "EmployeeWithdrawLeave" : "EmployeeUpdateLeave", "Leave request " + (status == LeaveStatus.Withdrawn ? "withdrawn" : "changed"),
                        $"{p.DisplayName} has {(status == LeaveStatus.Withdrawn ? "withdrawn" : "changed")} their {type} request from {r.StartDate:d MMM yyyy}.");
                return;
            }
            r.ActionedBy = by.DisplayName;
            var notice = status == LeaveStatus.Approved ? "ApprovedLeave" : status == LeaveStatus.Pending ? "ApproverUpdateLeave" : was == LeaveStatus.Approved ? "ApproverWithdrawLeave" : "LeaveDenied";
            s.Notify(p, notice, "Leave request " + (status == LeaveStatus.Pending ? "changed" : status.ToLowerInvariant()),
                $"Your {type} request from {r.StartDate:d MMM yyyy} has been {(status == LeaveStatus.Pending ? "changed" : status.ToLowerInvariant())} by {by.DisplayName}.");
        }

        /// <summary>
        /// The person a call is about: the user (no employee id), or someone the user may act for; null otherwise.
        /// </summary>
        static Person Subject(State s, Person u, int? employeeId)
        {
            var p = employeeId is null or 0 ? u : s.Employee(employeeId.Value);
            return p == u || p != null && s.MayApprove(u, p) ? p : null;
        }

        static bool MaySee(State s, Person u, LeaveRequest r) => r.EmployeeId == u.EmployeeId || s.MayApprove(u, s.Employee(r.EmployeeId));

        /// <summary>
        /// Who may approve on someone's behalf: their manager and their peers, unless away on leave
        /// in that time.
        /// </summary>
        static IEnumerable<Person> ProxyCandidates(State s, Person u, DateTime from, DateTime to) =>
            s.People.Where(p => p != u && (p.PersonId == u.ManagerPersonId || u.ManagerPersonId != 0 && p.ManagerPersonId == u.ManagerPersonId))
                .Where(p => !s.LeaveRequests.Any(r => r.EmployeeId == p.EmployeeId && r.Status != LeaveStatus.Withdrawn && r.StartDate <= to && r.EndDate >= from));
    }
}

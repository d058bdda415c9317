// Stand-in replacement for the DalroLio server: daily timesheets by pay run and smart timesheet entries.
using System.Text.Json;
using static DalroLio.Server.Reply;

namespace DalroLio.Server
{
    public class RowBody { public string Id, PayComponentId, HomeCostBoxId, JobCostBoxId, Comments, Status; public DateTime Day; public int EmployeeId; public decimal Value; }
    public class SheetBody { public List<RowBody> EmployeeDailyTimesheetValues; }
    public class CodesBody { public SheetBody DailyTimesheet; public List<string> EmployeeCodes; }
    public class SmartBody { public int? Id, JobCostBoxId; public DateTime Date; public TimeSpan StartTime, EndTime; public string Comments; public byte[] Version; }

    public static class TimesheetApi
    {
        public const string Duplicate = "A timesheet entry already exists for the same PGCP/day/costing/employee.";
        static readonly string[] Frequencies = { "", "Daily", "Weekly", "Fortnightly", "Monthly", "Four Weekly" };

        public static void Map(RouteGroupBuilder api, State s)
        {
            api.MapGet("/1/user", (HttpContext c) =>
            {
                var u = User(c);
                var manager = s.DirectReportees(u).Any();
                return Results.Json(new
                {
                    CompanyCode = s.Company.Code, CompanyId = s.Company.Id, u.EmployeeCode, u.EmployeeId, IsManager = manager, u.PersonId,
                    Roles = manager ? new[] { "Employee", "Manager" } : new[] { "Employee" }, u.Username
                });
            });

            api.MapGet("/1/onlinepayruns/employee", (HttpContext c) => Runs(s, new[] { User(c) }));
            api.MapGet("/1/onlinepayruns/manager", (HttpContext c) => Runs(s, s.AllReportees(User(c))));

            api.MapGet("/1/dailytimesheet", (HttpContext c, int payrunid, string employeecode) =>
            {
                var u = User(c);
                var run = s.PayRuns.FirstOrDefault(r => r.Id == payrunid);
                var p = s.EmployeeByCode(employeecode);
                if (run == null || p == null || p.PayGroupId != run.PayGroupId) return Error("Not Found", 404);
                if (p != u && !s.Manages(u, p)) return Error("Access denied", 403);
                var editable = !run.Locked;
                var values = s.Timesheets.Where(v => v.PayRunId == run.Id && v.EmployeeId == p.EmployeeId).ToList();
                var leave = LeaveDays(s, p, run).ToList();
                var ordinary = s.PayComponents.First(x => x.IsOrdinaryHours && !x.Inactive);
                var defaults = s.WorkDays(p, run.Start, run.End).Where(d => !values.Any(v => v.Day == d.Date) && !leave.Any(l => l.Day == d.Date))
                    .Select(d => new TimesheetValue { EmployeeId = p.EmployeeId, Day = d.Date, PayComponentId = ordinary.Id, Value = d.Hours, Status = "0" });
                return Results.Json(new
                {
                    EmployeeDailyTimesheetValues = values.Concat(defaults).OrderBy(v => v.Day).Select(v => Row(s, v, editable && (v.Status != "3" || p != u))),
                    Leave = leave.Select(l => new { l.Day, LeaveHours = l.Hours, LeaveDays = 1, LeaveTypeName = l.Type, EmployeeId = p.EmployeeId.ToString() }),
                    IsEditable = editable, p.IsSalaried,
                    InactivePayComponents = values.Select(v => s.PayComponents.FirstOrDefault(x => x.Id == v.PayComponentId)).Where(x => x?.Inactive == true).Select(x => x.Name).Distinct(),
                    InactiveCostings = values.Select(v => Box(s.HomeCostBox, v.HomeCostBoxId)).Where(x => x?.Inactive == true).Select(x => x.Name).Distinct(),
                    EmployeeTimesheetValueIdsToDelete = (object)null
                });
            });

            // DisplayName comes right before Id in every cost box, as the app reads them with a regex.
            api.MapGet("/1/timesheetconfig", (int payrunid) =>
            {
                var run = s.PayRuns.FirstOrDefault(r => r.Id == payrunid);
                if (run == null) return Error("Not Found", 404);
                return Results.Json(new
                {
                    Days = Enumerable.Range(0, (run.End - run.Start).Days + 1).Select(i => new { Day = run.Start.AddDays(i) }),
                    HomeCostBox = Tree(s.HomeCostBox, 0), JobCostBox = Tree(s.JobCostBox, 0),
                    PayComponents = s.PayComponents.Where(x => !x.Inactive).Select(x => new { x.Id, x.Name, x.IsTimesheetBlankable, x.Inactive })
                });
            });

            // One path for both: a daily timesheet body saves its rows, a list of ids deletes them.
            api.MapPost("/1/payrun/{id}/dailytimesheet", (HttpContext c, int id, JsonElement body) =>
            {
                var u = User(c);
                var run = s.PayRuns.FirstOrDefault(r => r.Id == id);
                if (run == null) return Error("Not Found", 404);
                if (body.TryGetProperty("EmployeeDailyTimesheetValues", out var rows) && rows.ValueKind == JsonValueKind.Array)
                    return Save(s, u, run, rows.Deserialize<List<RowBody>>(Json.Options)) ?? Text("The timesheet has been saved.");
                var ids = body.GetProperty("EmployeeTimesheetValueIdsToDelete").Deserialize<List<int>>();
                var removed = s.Timesheets.RemoveAll(v => v.PayRunId == run.Id && ids.Contains(v.Id) && !run.Locked
                    && (v.EmployeeId == u.EmployeeId && v.Status != "3" || s.Manages(u, s.Employee(v.EmployeeId))));
                return Text(removed == 0 ? "400" : $"{removed} timesheet entries deleted.");
            });

            api.MapPost("/1/payrun/{id}/submitDailytimesheet", (HttpContext c, int id, CodesBody b) =>
            {
                var u = User(c);
                var run = s.PayRuns.FirstOrDefault(r => r.Id == id);
                if (run == null) return Error("Not Found", 404);
                var people = (b.EmployeeCodes ?? new()).Select(s.EmployeeByCode).ToList();
                if (people.Any(p => p == null || p != u && !s.Manages(u, p))) return Error("Access denied", 403);
                var error = Save(s, u, run, b.DailyTimesheet?.EmployeeDailyTimesheetValues ?? new());
                if (error != null) return error;
                foreach (var p in people)
                {
                    var open = s.Timesheets.Where(v => v.PayRunId == run.Id && v.EmployeeId == p.EmployeeId && v.Status is "0" or "1").ToList();
                    open.ForEach(v => v.Status = "2");
                    var manager = s.PersonById(p.ManagerPersonId);
                    if (manager != null && open.Count > 0)
                        s.Notify(manager, open.Any(v => v.SubmittedValueChanged) ? "EmployeeReSubmitTimesheet" : "EmployeeSubmitTimesheet", "Timesheet submitted",
                            $"{p.DisplayName} has submitted their timesheet for the period ending {run.End:d MMM yyyy}.");
                }
                return Text("The timesheet has been submitted.");
            });

            api.MapPost("/1/payrun/{id}/approvedailytimesheet", (HttpContext c, int id, CodesBody b) =>
            {
                var u = User(c);
                var run = s.PayRuns.FirstOrDefault(r => r.Id == id);
                if (run == null) return Error("Not Found", 404);
                var people = (b.EmployeeCodes ?? new()).Select(s.EmployeeByCode).ToList();
                if (people.Any(p => p == null || !s.Manages(u, p))) return Error("Access denied", 403);
                var error = Save(s, u, run, b.DailyTimesheet?.EmployeeDailyTimesheetValues ?? new());
                if (error != null) return error;
                foreach (var p in people)
                {
                    foreach (var v in s.Timesheets.Where(v => v.PayRunId == run.Id && v.EmployeeId == p.EmployeeId))
                        (v.Status, v.ApprovedBy, v.ApprovedDate) = ("3", u.DisplayName, DateTime.Now);
                    s.Notify(p, "ManagerEditedOrApprovedTimesheet", "Timesheet approved", $"{u.DisplayName} has approved your timesheet for the period ending {run.End:d MMM yyyy}.");
                }
                return Text($"{people.Count} timesheet(s) approved.");
            });

            api.MapGet("/1/reporteetimesheetsummary", (HttpContext c, int payrunid) =>
            {
                var run = s.PayRuns.FirstOrDefault(r => r.Id == payrunid);
                if (run == null) return Error("Not Found", 404);
                var headers = s.PayComponents.Select(x => new Header(false, x.Inactive, false, x.IsOrdinaryHours, x.IsOrdinaryHours, x.IsTimesheetBlankable, x.Name, "PayComponent", false))
                    .Concat(s.LeaveTypes.Select(t => new Header(false, false, false, false, false, false, t.Name, "Leave", false))).ToList();
                return Results.Json(new
                {
                    Headers = headers,
                    Rows = s.AllReportees(User(c)).Where(p => p.PayGroupId == run.PayGroupId).Select(p =>
                    {
                        var values = s.Timesheets.Where(v => v.PayRunId == run.Id && v.EmployeeId == p.EmployeeId).ToList();
                        var home = Box(s.HomeCostBox, p.HomeCostBoxId.ToString());
                        return new
                        {
                            Comments = (string)null, CompanyCode = s.Company.Code, CostBox = s.HomeCostBox.Name + " >> " + home?.Name, InactiveCostBox = home?.Inactive ?? false,
                            p.EmployeeCode, p.EmployeeId, Name = p.DisplayName, PaySetup = p.IsSalaried ? "Salaried" : "Waged",
                            LeaveInfo = new { LeaveCells = LeaveDays(s, p, run).GroupBy(l => l.Type).Select(g => new { Data = $"{g.Sum(l => l.Hours):0.##} Hours", Date = (string)null, Header = headers.First(h => h.Name == g.Key) }) },
                            PgcpInfo = new { PGCPCells = values.GroupBy(v => v.PayComponentId).Select(g => new { Data = $"{g.Sum(v => v.Value):0.##} Hours", Date = (string)null, Header = headers.First(h => h.Name == s.PayComponents.First(x => x.Id == g.Key).Name) }) },
                            Status = values.Count > 0 && values.All(v => v.Status == "3") ? 3 : values.Any(v => v.Status == "2") ? 1 : 2,
                            StandardHours = (float)p.HoursPerWeek, DeniedTimesheetAccess = false,
                            UnsubmittedTimesheetValues = values.Where(v => v.Status is "0" or "1").Select(v => Row(s, v, !run.Locked)),
                            ManagerName = s.PersonById(p.ManagerPersonId)?.DisplayName, ProxyName = (string)null
                        };
                    })
                });
            });

            api.MapPost("/1/notifyemployees", (HttpContext c, [Microsoft.AspNetCore.Mvc.FromBody] int payRunId) =>
            {
                var run = s.PayRuns.FirstOrDefault(r => r.Id == payRunId);
                if (run == null) return Error("Not Found", 404);
                var late = s.AllReportees(User(c)).Where(p => p.PayGroupId == run.PayGroupId
                    && !s.Timesheets.Any(v => v.PayRunId == run.Id && v.EmployeeId == p.EmployeeId && v.Status is "2" or "3")).ToList();
                late.ForEach(p => s.Notify(p, "EmployeeEnterTimesheetReminder", "Timesheet reminder", $"Please enter your timesheet for the period ending {run.End:d MMM yyyy}."));
                return Text($"A reminder has been sent to {late.Count} employee(s).");
            });

            api.MapGet("/1/employee/{employeeId}/homecostbox", (HttpContext c, int employeeId) =>
            {
                var p = s.Employee(employeeId);
                if (p == null) return Error("Not Found", 404);
                if (p != User(c) && !s.Manages(User(c), p)) return Error("Access denied", 403);
                var box = Box(s.HomeCostBox, p.HomeCostBoxId.ToString());
                return Results.Json(new { DisplayName = DisplayName(box), box.Id });
            });

            api.MapGet("/1/jobcostboxes", () => Results.Json(s.JobCostBoxLevels.Select(l => new
            {
                l.Id, l.Name, SelectedJobCostBoxId = (int?)null,
                JobCostBoxes = l.Boxes.Select(b => new { b.Code, CostBoxLevel = l.Id, b.Id, b.Name, b.ParentId }).Prepend(new { Code = "", CostBoxLevel = l.Id, Id = -1, Name = "None", ParentId = (int?)null })
            })));

            api.MapGet("/1/smarttimesheetsummaryinfos", (HttpContext c, string startdate, int frequency) =>
            {
                var start = Date(startdate);
                var end = SmartWindowEnd(start, frequency);
                var entries = s.SmartEntries.Where(e => e.EmployeeId == User(c).EmployeeId && e.Date >= start && e.Date <= end).OrderBy(e => e.Date).ThenBy(e => e.StartTime).ToList();
                if (frequency == 1)
                    return Results.Json(new
                    {
                        Frequency = Frequencies[1], StartDate = start,
                        DailyTimeSheetInfos = entries.Select(e => new { e.Id, JobCostBoxDisplayName = JobPath(s, e.JobCostBoxId), e.Date, e.StartTime, e.EndTime, e.Hours, e.Status, Version = BitConverter.GetBytes(e.Version) })
                    });
                var weeks = new List<object>();
                for (var w = start; w <= end; w = w.AddDays(7))
                {
                    var last = w.AddDays(6) < end ? w.AddDays(6) : end;
                    var inWeek = entries.Where(e => e.Date >= w && e.Date <= last).ToList();
                    weeks.Add(new { StartDate = w, EndDate = last, Hours = inWeek.Sum(e => e.Hours), Status = inWeek.Count == 0 ? 1 : inWeek.Min(e => e.Status) });
                }
                return Results.Json(new { Frequency = Frequencies[Math.Clamp(frequency, 1, 5)], StartDate = start, WeeklyTimeSheetInfos = weeks });
            });

            api.MapPost("/1/smarttimesheetentrysubmissions", (HttpContext c, string startdate, int frequency) =>
            {
                var start = Date(startdate);
                var end = SmartWindowEnd(start, frequency);
                var open = s.SmartEntries.Where(e => e.EmployeeId == User(c).EmployeeId && e.Date >= start && e.Date <= end && e.Status == 1).ToList();
                open.ForEach(e => { e.Status = 2; e.Version++; });
                return Text($"{open.Count} timesheet entries submitted.");
            });

            api.MapGet("/1/smarttimesheetentries/{id}", (HttpContext c, int id) =>
            {
                var e = s.SmartEntries.FirstOrDefault(x => x.Id == id && x.EmployeeId == User(c).EmployeeId);
                if (e == null) return Error("Not Found", 404);
                return Results.Json(new { e.Comments, e.Id, IsReadOnly = e.Status != 1, e.JobCostBoxId, e.Date, e.StartTime, e.EndTime, e.Hours, e.Status, Version = BitConverter.GetBytes(e.Version) });
            });

            api.MapPost("/1/smarttimesheetentries", (HttpContext c, SmartBody b) =>
            {
                var e = new SmartEntry { EmployeeId = User(c).EmployeeId, Status = 1, Version = 1 };
                var error = ApplyEntry(s, e, b);
                if (error != null) return Error(error);
                e.Id = s.NextId();
                s.SmartEntries.Add(e);
                return Text(e.Id.ToString());
            });

            api.MapPost("/1/putsmarttimesheetentries", (HttpContext c, SmartBody b) =>
            {
                var (e, error) = Editable(s, User(c), b.Id ?? 0, b.Version);
                if (error != null) return error;
                var invalid = ApplyEntry(s, e, b);
                if (invalid != null) return Error(invalid);
                e.Version++;
                return Text("The timesheet entry has been updated.");
            });

            api.MapPost("/1/deletesmarttimesheetentries", (HttpContext c, SmartBody b) =>
            {
                var (e, error) = Editable(s, User(c), b.Id ?? 0, b.Version);
                if (error != null) return error;
                s.SmartEntries.Remove(e);
                return Text("The timesheet entry has been deleted.");
            });
        }

        public record Header(bool ExcludeAsDaysPaidForEssDailyTimesheet, bool InactiveOrDeleted, bool IsHidden, bool IsOnlineDefault, bool IsOrdinaryHours, bool IsTimesheetBlankable, string Name, string Type, bool ZeroOnBlank);

        static IResult Runs(State s, IEnumerable<Person> people)
        {
            var groups = people.Select(s.PayGroup).Where(g => g.UseTimesheets).Distinct().ToList();
            var runs = s.PayRuns.Where(r => r.Status != "Closed" && groups.Any(g => g.Id == r.PayGroupId)).OrderByDescending(r => r.End).ToList();
            if (runs.Count == 0) return Error("Not Found", 404);
            return Results.Json(runs.Select(r => new
            {
                PeriodStartDate = r.Start, PayGroupId = r.PayGroupId.ToString(), Id = r.Id.ToString(), IsManual = false, r.Locked, PayGroup = groups.First(g => g.Id == r.PayGroupId).Name,
                PayPeriodId = r.Index.ToString(), PeriodEndDate = r.End, r.Status, UseNewTimesheet = s.Company.NewTimesheets, Company = s.Company.Name
            }));
        }

        static object Row(State s, TimesheetValue v, bool editable) => new
        {
            v.ApprovedBy, v.ApprovedDate, v.Comments, v.Day, v.EmployeeId, v.HomeCostBoxId, Id = v.Id == 0 ? null : v.Id.ToString(), v.JobCostBoxId, v.PayComponentId, v.Status,
            v.SubmittedValueChanged, v.Value, PayComponentName = s.PayComponents.FirstOrDefault(x => x.Id == v.PayComponentId)?.Name,
            CostingName = DisplayName(Box(s.HomeCostBox, v.HomeCostBoxId ?? s.Employee(v.EmployeeId).HomeCostBoxId.ToString())),
            InactiveCosting = Box(s.HomeCostBox, v.HomeCostBoxId)?.Inactive ?? false, IsEditable = editable, HasTimeEntry = false
        };

        /// <summary>
        /// Checks then writes rows: the caller must be the employee (not on approved rows) or their
        /// manager, the run open, the day in the period, and no two entries alike.
        /// </summary>
        static IResult Save(State s, Person u, PayRun run, List<RowBody> rows)
        {
            var pending = new List<(TimesheetValue Existing, RowBody Row, Person Employee)>();
            foreach (var row in rows)
            {
                var p = row.EmployeeId == 0 ? u : s.Employee(row.EmployeeId);
                var existing = string.IsNullOrEmpty(row.Id) ? null : s.Timesheets.FirstOrDefault(v => v.Id.ToString() == row.Id && v.PayRunId == run.Id);
                if (p == null || !string.IsNullOrEmpty(row.Id) && existing == null) return Error("Not Found", 404);
                if (run.Locked || p != u && !s.Manages(u, p) || p == u && existing?.Status == "3" || p.PayGroupId != run.PayGroupId) return Error("Access denied", 403);
                if (row.Day.Date < run.Start || row.Day.Date > run.End) return Error("The day is outside the pay period.");
                bool Same(string pc, DateTime day, string home, string job, int employee) =>
                    pc == row.PayComponentId && day.Date == row.Day.Date && (home ?? "") == (row.HomeCostBoxId ?? "") && (job ?? "") == (row.JobCostBoxId ?? "") && employee == p.EmployeeId;
                if (s.Timesheets.Any(v => v != existing && v.PayRunId == run.Id && Same(v.PayComponentId, v.Day, v.HomeCostBoxId, v.JobCostBoxId, v.EmployeeId))
                    || pending.Any(x => Same(x.Row.PayComponentId, x.Row.Day, x.Row.HomeCostBoxId, x.Row.JobCostBoxId, x.Employee.EmployeeId)))
                    return Error(Duplicate);
                pending.Add((existing, row, p));
            }
            foreach (var (existing, row, p) in pending)
            {
                var v = existing ?? new TimesheetValue { Id = s.NextId(), PayRunId = run.Id, EmployeeId = p.EmployeeId, Status = "1" };
                if (existing == null) s.Timesheets.Add(v);
                else if (v.Status == "2" && p == u && v.Value != row.Value) (v.Status, v.SubmittedValueChanged) = ("1", true);
                (v.Day, v.PayComponentId, v.Value, v.HomeCostBoxId, v.JobCostBoxId, v.Comments) = (Day(row.Day), row.PayComponentId, row.Value, row.HomeCostBoxId, row.JobCostBoxId, row.Comments);
            }
            return null;
        }

        static IEnumerable<(DateTime Day, decimal Hours, string Type)> LeaveDays(State s, Person p, PayRun run) =>
            s.LeaveRequests.Where(r => r.EmployeeId == p.EmployeeId && r.Status == LeaveStatus.Approved && r.StartDate <= run.End && r.EndDate >= run.Start)
                .SelectMany(r => s.WorkDays(p, r.StartDate < run.Start ? run.Start : r.StartDate, r.EndDate > run.End ? run.End : r.EndDate).Select(d => (d.Date, d.Hours, s.LeaveType(r.LeaveTypeId).Name)));

        static CostBox Box(CostBox root, string id) =>
            root == null || id == null ? null : root.Id.ToString() == id ? root : (root.Children ?? new()).Select(x => Box(x, id)).FirstOrDefault(x => x != null);

        static string DisplayName(CostBox box) => box == null ? null : $"{box.Code} - {box.Name}";

        static object Tree(CostBox x, int parentId) => new
        {
            Children = x.Children?.Select(y => Tree(y, x.Id)), x.Code, DisplayName = DisplayName(x), x.Id, x.LevelId, x.LevelName, x.Name, ParentId = parentId,
            x.Inactive, IsLeafCostBox = x.Children == null || x.Children.Count == 0
        };

        static DateTime SmartWindowEnd(DateTime start, int frequency) => frequency switch
        {
            3 => start.AddDays(13), 4 => start.AddMonths(1).AddDays(-1), 5 => start.AddDays(27), _ => start.AddDays(6)
        };

        static string[] JobPath(State s, int? id)
        {
            var names = new List<string>();
            var boxes = s.JobCostBoxLevels.SelectMany(l => l.Boxes).ToList();
            for (var box = boxes.FirstOrDefault(b => b.Id == id); box != null; box = boxes.FirstOrDefault(b => b.Id == box.ParentId))
                names.Insert(0, box.Name);
            return names.ToArray();
        }

        static string ApplyEntry(State s, SmartEntry e, SmartBody b)
        {
            if (b.EndTime <= b.StartTime) return "The end time must be after the start time.";
            if (b.JobCostBoxId != null && !s.JobCostBoxLevels.Last().Boxes.Any(x => x.Id == b.JobCostBoxId)) return "Please choose a job.";
            if (s.SmartEntries.Any(x => x != e && x.EmployeeId == e.EmployeeId && x.Date == b.Date.Date && x.StartTime < b.EndTime && b.StartTime < x.EndTime))
                return "This entry overlaps another entry on the same day.";
            (e.Date, e.StartTime, e.EndTime, e.JobCostBoxId, e.Comments) = (Day(b.Date), b.StartTime, b.EndTime, b.JobCostBoxId, b.Comments);
            return null;
        }

        static (SmartEntry, IResult) Editable(State s, Person u, int id, byte[] version)
        {
            var e = s.SmartEntries.FirstOrDefault(x => x.Id == id && x.EmployeeId == u.EmployeeId);
            if (e == null) return (null, Error("Not Found", 404));
            if (e.Status != 1) return (e, Error("A submitted timesheet entry cannot be changed."));
            if (version == null || !version.SequenceEqual(BitConverter.GetBytes(e.Version))) return (e, Error("The entry has been changed since it was loaded. Please reload it.", 409));
            return (e, null);
        }
    }
}

// Stand-in replacement for the DalroLio server: the in-memory state, loaded from seed.json, and the
// rules every answer is computed with (pay periods, leave balances, work patterns, public holidays).
using System.Security.Cryptography;
using System.Text.Json;

namespace DalroLio.Server
{
    public class Person
    {
        public int PersonId, EmployeeId, ManagerPersonId, PayGroupId, HomeCostBoxId;
        public string Username, Password, Pin, EmployeeCode, FirstName, LastName, Email, DateOfBirth, Country, TotpSecret, TouchIdToken;
        public bool Requires2FA, IsSalaried;
        public MfaDevice Device;
        public decimal[] WorkPattern;
        public List<LeaveAccount> Leave;
        public List<PayLine> PayLines;
        public PayrollSetup Setup;
        public Dictionary<int, string> Profile;
        public string DisplayName => FirstName + " " + LastName;
        public decimal HoursPerWeek => WorkPattern.Sum();
    }

    public class MfaDevice { public string DeviceId, DeviceModel, OperatingSystem, Token; public Guid SecureAuthId; public DateTime RegisteredDate; public int RegisteredDaysAgo; }
    public class LeaveAccount { public int LeaveTypeId; public decimal Opening, AccruePerWeek; }
    public class PayLine { public string Category, Name, Summary, LeaveName, LeaveAmount; public decimal Amount; }
    public class PayrollSetup { public List<Dictionary<string, object>> BankAccounts, Givings; public Dictionary<string, object> KiwiSaver, Superannuation; }
    public class Company { public string Code, Name; public int Id, PersonalDetailsTemplateId, PayrollDetailsTemplateId; public bool DocumentCapture, NewTimesheets, EnableLeaveHoursIfNoWorkPattern; }
    public class PayGroup { public int Id, Frequency, DcOffsetDays; public string Name; public bool UseTimesheets; }
    public class LeaveType { public int Id; public string Name, Unit, AlternativeUnit; public decimal Entitlement; public bool IsDefault, ShowBalance; public List<LeaveReasonBody> Reasons; }
    public class Country { public string Name, Code; public bool Default; }
    public class Holiday { public string Country, MonthDay, Name; public bool Regional, Custom; }
    public class Control { public string ControlType, Label, ValueType; public int DatasourceId; public bool Mandatory, ReadOnly; public List<List<string>> Options; public List<Control> Controls; }
    public class Template { public int TemplateId; public string Name; public List<Control> Controls; }
    public class PayComponent { public string Id, Name; public bool IsTimesheetBlankable, Inactive, IsOrdinaryHours; }
    public class CostBox { public int Id, LevelId; public string Code, Name, LevelName; public bool Inactive; public List<CostBox> Children; }
    public class JobLevel { public int Id; public string Name; public List<JobBox> Boxes; }
    public class JobBox { public int Id; public int? ParentId; public string Code, Name; }

    public class LeaveRequest
    {
        public int Id, EmployeeId, LeaveTypeId, DocumentId, StartWeek, StartDay, Days;
        public DateTime StartDate, EndDate;
        public decimal AmountTaken, LeaveDays;
        public string Status, Unit, Comment, ActionedBy;
        public decimal? ReasonValue;
        public bool IsProxyRequest;
    }

    public class Document { public int Id, LeaveRequestId; public string Name, ContentType; public byte[] Bytes; }
    public class Proxy { public int OwnerPersonId, ProxyPersonId; public DateTime StartDate, EndDate; }
    public class Notification { public int Id; public string Username, Type, Title, Message; public DateTime NotificationDate; public int DaysAgo; public bool Read; public Dictionary<string, object> Data; }
    public class PushDevice { public int InstallationId; public string Username, Handle, DeviceName, Platform, ApplicationType; }
    public class LoginRequest { public string Username, Otp, Browser, Status; }
    public class SentMail { public string To, Subject; public int PayPacketId; public DateTime Sent; }
    public class PayRun { public int Id, PayGroupId, Index; public DateTime Start, End; public string Status; public bool Locked; }
    public class Payslip { public int PayPacketId, EmployeeId; public PayRun Run; public DateTime DCDate; }

    public class TimesheetValue
    {
        public int Id, PayRunId, EmployeeId, RunOffset, DayIndex;
        public DateTime Day, ApprovedDate;
        public string PayComponentId, HomeCostBoxId, JobCostBoxId, Comments, Status, ApprovedBy;
        public decimal Value;
        public bool SubmittedValueChanged;
    }

    public class SmartEntry
    {
        public int Id, EmployeeId, DayOffset, Status;
        public int? JobCostBoxId;
        public DateTime Date;
        public TimeSpan StartTime, EndTime;
        public string Comments;
        public long Version;
        public decimal Hours => (decimal)(EndTime - StartTime).TotalHours;
    }

    public class Session { public string Token, MfaToken; public Person User; }

    /// <summary>
    /// Everything the server keeps. Seed dates are offsets from this week's Monday or from today, so the
    /// data is current whatever the date.
    /// </summary>
    public class State
    {
        public Company Company;
        public string LatestVersion;
        public DateTime PeriodAnchor;
        public int LeaveOpeningWeeksAgo;
        public List<Person> People;
        public List<PayGroup> PayGroups;
        public List<LeaveType> LeaveTypes;
        public List<LeaveRequest> LeaveRequests;
        public List<Country> Countries;
        public List<Holiday> Holidays;
        public List<Template> Templates;
        public List<PayComponent> PayComponents;
        public CostBox HomeCostBox, JobCostBox;
        public List<JobLevel> JobCostBoxLevels;
        public List<Notification> Notifications;
        public List<PushDevice> PushDevices;
        public List<LoginRequest> LoginRequests;
        public List<TimesheetValue> Timesheets;
        public List<SmartEntry> SmartEntries;
        public List<Document> Documents = new();
        public List<Proxy> Proxies = new();
        public List<SentMail> SentMails = new();
        public List<PayRun> PayRuns = new();
        public List<Payslip> Payslips = new();
        public Dictionary<string, Session> Sessions = new();
        public List<(int PersonId, int DatasourceId, DateTime From, string Value)> ProfileValues = new();
        int _nextId = 1000;

        public static DateTime Today => Reply.Day(DateTime.Today);
        public static DateTime ThisMonday => Today.AddDays(-(((int)Today.DayOfWeek + 6) % 7));
        public int NextId() => ++_nextId;

        public static State Load(string path)
        {
            var s = JsonSerializer.Deserialize<State>(File.ReadAllText(path), Json.Options);
            foreach (var p in s.People)
            {
                if (p.Device != null) p.Device.RegisteredDate = Today.AddDays(-p.Device.RegisteredDaysAgo);
                foreach (var v in p.Profile ?? new()) s.ProfileValues.Add((p.PersonId, v.Key, DateTime.MinValue, v.Value));
            }
            foreach (var r in s.LeaveRequests)
            {
                var p = s.Employee(r.EmployeeId);
                r.StartDate = ThisMonday.AddDays(7 * r.StartWeek + r.StartDay);
                r.EndDate = r.StartDate.AddDays(r.Days - 1);
                var days = s.WorkDays(p, r.StartDate, r.EndDate).ToList();
                r.LeaveDays = days.Count;
                r.AmountTaken = s.LeaveType(r.LeaveTypeId).Unit == "Days" ? days.Count : days.Sum(d => d.Hours);
                r.Unit = s.LeaveType(r.LeaveTypeId).Unit == "Days" ? "Days" : "Hours";
            }
            // Pay runs: the current period is open, the one before is in progress and locked, older ones are closed
            // and paid, each with a payslip for everyone in the pay group.
            foreach (var g in s.PayGroups)
            {
                var current = s.PeriodIndex(g, Today);
                for (var i = current - 5; i <= current; i++)
                {
                    var run = new PayRun { Id = g.Id * 10000 + i, PayGroupId = g.Id, Index = i, Start = s.PeriodStart(g, i), Status = i == current ? "Pending" : i == current - 1 ? "In Progress" : "Closed", Locked = i < current };
                    run.End = s.PeriodStart(g, i + 1).AddDays(-1);
                    s.PayRuns.Add(run);
                    if (run.Status == "Closed")
                        foreach (var p in s.People.Where(x => x.PayGroupId == g.Id))
                            s.Payslips.Add(new Payslip { PayPacketId = run.Id * 1000 + p.EmployeeId, EmployeeId = p.EmployeeId, Run = run, DCDate = run.End.AddDays(g.DcOffsetDays) });
                }
            }
            foreach (var t in s.Timesheets)
            {
                var p = s.Employee(t.EmployeeId);
                var run = s.PayRuns.Single(r => r.PayGroupId == p.PayGroupId && r.Index == s.PeriodIndex(s.PayGroup(p), Today) + t.RunOffset);
                t.Id = s.NextId();
                t.PayRunId = run.Id;
                t.Day = run.Start.AddDays(t.DayIndex);
                if (t.Status == "3") (t.ApprovedBy, t.ApprovedDate) = (s.PersonById(p.ManagerPersonId).DisplayName, run.End.AddDays(1));
            }
            foreach (var e in s.SmartEntries)
            {
                e.Id = s.NextId();
                e.Date = ThisMonday.AddDays(e.DayOffset);
                e.Version = 1;
            }
            foreach (var n in s.Notifications)
            {
                n.Id = s.NextId();
                n.NotificationDate = DateTime.Now.AddDays(-n.DaysAgo);
            }
            return s;
        }

        public Session SessionOf(string token) => token != null && Sessions.TryGetValue(token, out var s) ? s : null;
        public Person User(string username) => People.FirstOrDefault(p => string.Equals(p.Username, username, StringComparison.OrdinalIgnoreCase));
        public Person Employee(int employeeId) => People.FirstOrDefault(p => p.EmployeeId == employeeId);
        public Person PersonById(int personId) => People.FirstOrDefault(p => p.PersonId == personId);
        public Person EmployeeByCode(string code) => People.FirstOrDefault(p => p.EmployeeCode == code);
        public LeaveType LeaveType(int id) => LeaveTypes.FirstOrDefault(t => t.Id == id);
        public PayGroup PayGroup(Person p) => PayGroups.First(g => g.Id == p.PayGroupId);
        public static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();

        public IEnumerable<Person> DirectReportees(Person m) => People.Where(p => p.ManagerPersonId == m.PersonId);

        public IEnumerable<Person> AllReportees(Person m) => DirectReportees(m).SelectMany(p => AllReportees(p).Prepend(p));

        /// <summary>
        /// The reportees of anyone who made this person their proxy for some of the given days.
        /// </summary>
        public IEnumerable<Person> ProxyReportees(Person m, DateTime from, DateTime to) =>
            Proxies.Where(x => x.ProxyPersonId == m.PersonId && x.StartDate <= to && x.EndDate >= from)
                .SelectMany(x => DirectReportees(PersonById(x.OwnerPersonId))).Where(p => p.PersonId != m.PersonId);

        public bool Manages(Person m, Person p) => AllReportees(m).Contains(p);

        /// <summary>
        /// Whether this person may act on the other's leave: as their manager, or as proxy today.
        /// </summary>
        public bool MayApprove(Person m, Person p) => Manages(m, p) || ProxyReportees(m, Today, Today).Contains(p);

        // Pay periods run back to back from the anchor: 7 days (weekly) or 14 (fortnightly).
        public int PeriodIndex(PayGroup g, DateTime d) => (int)Math.Floor((d - PeriodAnchor).TotalDays / (g.Frequency == 1 ? 7 : 14));
        public DateTime PeriodStart(PayGroup g, int index) => PeriodAnchor.AddDays(index * (g.Frequency == 1 ? 7 : 14));

        /// <summary>
        /// Fixed-date holidays for a year; one falling on a weekend moves to the next free weekday
        /// (Transferred).
        /// </summary>
        public IEnumerable<(DateTime Date, Holiday Holiday, bool Transferred)> HolidaysIn(string country, int year)
        {
            var taken = new HashSet<DateTime>();
            foreach (var h in Holidays.Where(h => h.Country == country))
            {
                var date = DateTime.ParseExact(year + "-" + h.MonthDay, "yyyy-MM-dd", null);
                var actual = date;
                while (actual.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday || taken.Contains(actual)) actual = actual.AddDays(1);
                taken.Add(actual);
                yield return (actual, h, actual != date);
            }
        }

        public bool IsHoliday(Person p, DateTime d) => HolidaysIn(p.Country, d.Year).Any(h => h.Date == d && !h.Holiday.Regional);

        /// <summary>
        /// The person's working days in a range with their hours (work pattern Monday..Sunday), public
        /// holidays left out.
        /// </summary>
        public IEnumerable<(DateTime Date, decimal Hours)> WorkDays(Person p, DateTime from, DateTime to)
        {
            for (var d = from.Date; d <= to.Date; d = d.AddDays(1))
            {
                var hours = p.WorkPattern[((int)d.DayOfWeek + 6) % 7];
                if (hours > 0 && !IsHoliday(p, d)) yield return (d, hours);
            }
        }

        /// <summary>
        /// What a request takes from its type's balance, in the type's unit: days for Days types, weeks
        /// for Weeks types (hours over the standard week), else hours.
        /// </summary>
        public decimal Deduction(Person p, LeaveRequest r)
        {
            var t = LeaveType(r.LeaveTypeId);
            if (t.Unit == "Days") return r.LeaveDays != 0 ? r.LeaveDays : r.AmountTaken;
            if (t.Unit == "Weeks" && r.Unit != "Weeks") return p.HoursPerWeek == 0 ? 0 : r.AmountTaken / p.HoursPerWeek;
            return r.AmountTaken;
        }

        /// <summary>
        /// Balance as at a date: opening balance plus whole weeks accrued since the opening date, less
        /// approved leave starting by then (and pending leave too for a projection), leaving out one request.
        /// </summary>
        public decimal Balance(Person p, int leaveTypeId, DateTime asAt, bool projected, int excludeRequestId = 0)
        {
            var account = p.Leave.FirstOrDefault(a => a.LeaveTypeId == leaveTypeId);
            if (account == null) return 0;
            var opening = ThisMonday.AddDays(-7 * LeaveOpeningWeeksAgo);
            var weeks = Math.Max(0, (int)((asAt.Date - opening).TotalDays / 7));
            var taken = LeaveRequests.Where(r => r.EmployeeId == p.EmployeeId && r.LeaveTypeId == leaveTypeId && r.Id != excludeRequestId
                && r.StartDate <= asAt && (r.Status == LeaveStatus.Approved || projected && r.Status == LeaveStatus.Pending)).Sum(r => Deduction(p, r));
            return Math.Round(account.Opening + account.AccruePerWeek * weeks - taken, 2);
        }

        public object LeaveTypeSummary(Person p, LeaveType t)
        {
            var balance = Balance(p, t.Id, Today, false);
            return new
            {
                Balance = balance, t.Entitlement, t.IsDefault, LeaveTypeId = t.Id, t.Name, t.ShowBalance, t.Unit,
                BalanceInAlternativeUnit = t.Unit == "Weeks" && t.AlternativeUnit == "Hours" ? Math.Round(balance * p.HoursPerWeek, 2) : 0,
                AlternativeUnit = t.AlternativeUnit ?? "", AnnualLeaveTimePerWeek = p.HoursPerWeek
            };
        }

        public IEnumerable<LeaveType> LeaveTypesOf(Person p) => LeaveTypes.Where(t => p.Leave.Any(a => a.LeaveTypeId == t.Id));

        public void Notify(Person to, string type, string title, string message, Dictionary<string, object> data = null) =>
            Notifications.Add(new Notification { Id = NextId(), Username = to.Username, Type = type, Title = title, Message = message, NotificationDate = DateTime.Now, Data = data });
    }

    /// <summary>
    /// Leave request status strings: the names of Core's LeaveStatus.
    /// </summary>
    public static class LeaveStatus
    {
        public const string Pending = "Pending", Approved = "Approved", Withdrawn = "Withdrawn";

        public static string Parse(string status) => new[] { Pending, Approved, Withdrawn }.FirstOrDefault(x => x == status);
    }
}

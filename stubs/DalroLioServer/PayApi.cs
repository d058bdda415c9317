// Stand-in replacement for the DalroLio server: payslips, payroll summary and setup, profile forms,
// reportees, push device registrations and notifications.
using System.Globalization;
using System.Text.RegularExpressions;
using static DalroLio.Server.Reply;

namespace DalroLio.Server
{
    public class FormValue { public int DId; public string Value; }
    public class SaveFormBody { public List<FormValue> FormValues; public DateTime RelevantDate; }
    public class PushBody { public string ApplicationType, DeviceName, Handle, Platform; public int InstallationId, Id; }

    public static class PayApi
    {
        public static void Map(RouteGroupBuilder api, State s)
        {
            // "previous/false" asks for the payslip before the given one, "previous/true" the one after;
            // id 0 is the latest.
            api.MapGet("/1/paypacket/{id}/previous/{later}/getpayslip.json", (HttpContext c, int id, bool later) =>
            {
                var list = s.Payslips.Where(p => p.EmployeeId == User(c).EmployeeId).OrderBy(p => p.Run.End).ToList();
                var at = id == 0 ? list.Count : list.FindIndex(p => p.PayPacketId == id);
                if (at < 0) return Error("Payslip not found.", 404);
                var i = at + (later ? 1 : -1);
                if (i < 0 || i >= list.Count) return Results.Json(new { Lines = (object)null, IsLast = true, IsLatest = true });
                var slip = list[i];
                return Results.Json(new
                {
                    slip.DCDate, IsLast = i == 0, IsLatest = i == list.Count - 1, Lines = Lines(s.Employee(slip.EmployeeId)), slip.PayPacketId,
                    PayPacketType = "Normal pay, period ending " + slip.Run.End.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture), PEDate = slip.Run.End
                });
            });

            api.MapPost("/1/paypacket/{id}/emailpayslip.json", (HttpContext c, int id) =>
            {
                var u = User(c);
                string password = c.Request.Headers["x-payslip-password"];
                if (!s.Payslips.Any(p => p.PayPacketId == id && p.EmployeeId == u.EmployeeId)) return Error("Payslip not found.", 404);
                if (string.IsNullOrWhiteSpace(password)) return Error("Please enter a password to protect the payslip.");
                s.SentMails.Add(new SentMail { To = u.Email, Subject = "Your payslip", PayPacketId = id, Sent = DateTime.Now });
                return Text($"Your payslip has been emailed to {u.Email}.");
            });

            api.MapGet("/2/payrollsummary", (HttpContext c, string fromdate, string todate) =>
            {
                var u = User(c);
                DateTime from = Date(fromdate), to = Date(todate);
                var mine = s.Payslips.Where(p => p.EmployeeId == u.EmployeeId).ToList();
                var count = mine.Count(p => p.DCDate >= from && p.DCDate <= to);
                var lines = Lines(u);
                var total = count * lines.Where(l => l.Category.Name == "Gross Pay").Sum(l => l.ComponentAmount);
                var warning = count == 0 ? $"There are no payslips from {from:d MMM yyyy} to {to:d MMM yyyy}."
                    : mine.Min(p => p.DCDate) > from ? $"Payslips are only available from {mine.Min(p => p.DCDate):d MMM yyyy}." : "";
                return Results.Json(new
                {
                    TotalEarnings = (float)total, Warning = warning,
                    Deductions = lines.Where(l => l.Category.Name == "Deductions").GroupBy(l => l.ComponentName)
                        .Select(g => new { Name = g.Key, Amount = (float)(count * g.Sum(l => l.ComponentAmount)), Percentage = total == 0 ? 0 : (float)(count * g.Sum(l => l.ComponentAmount) / total) })
                });
            });

            api.MapGet("/1/dcbankaccountdetails", (HttpContext c) => Results.Json(User(c).Setup?.BankAccounts ?? new()));
            api.MapGet("/1/givings", (HttpContext c) => Results.Json(User(c).Setup?.Givings ?? new()));
            api.MapGet("/1/kiwisaverdetails", (HttpContext c) => Results.Json(User(c).Setup?.KiwiSaver ?? new()));
            api.MapGet("/1/superannuationdetails", (HttpContext c) => Results.Json(User(c).Setup?.Superannuation ?? new()));

            api.MapGet("/1/relevantdate/{date}/profile.json", (HttpContext c, string date) =>
            {
                var u = User(c);
                var template = s.Templates.First(t => t.TemplateId == s.Company.PersonalDetailsTemplateId);
                return Results.Json(template.Controls.Select(x => Simple(s, u, x, Date(date))));
            });

            api.MapGet("/1/template/{templateId}/person/{personId}", (HttpContext c, int templateId, int personId, string relevantdate) =>
            {
                var u = User(c);
                var p = personId == 0 ? u : s.PersonById(personId);
                var template = s.Templates.FirstOrDefault(t => t.TemplateId == templateId);
                if (template == null || p == null) return Error("Form not found.", 404);
                if (p != u && (templateId != s.Company.PersonalDetailsTemplateId || !s.Manages(u, p))) return Error("The current operation is not permitted.", 403);
                var date = relevantdate == null ? State.Today : Date(relevantdate);
                return Results.Json(new
                {
                    Controls = template.Controls.Select(x => View(s, p, x, date, p != u)), FormId = templateId * 1000 + p.PersonId, template.Name, OwnerName = p.DisplayName,
                    p.PersonId, template.TemplateId, Documents = Array.Empty<object>(), DocumentViewable = false, DocumentEditable = false,
                    Permissions = new { Deletable = false, Editable = p == u, Lockable = false, Viewable = true }, OwnedByCurrentUser = p == u, CreatedByCurrentUser = false
                });
            });

            // Saved values take effect from the relevant date; read-only and badly formed values are refused.
            api.MapPost("/1/template/{templateId}/person/{personId}", (HttpContext c, int templateId, int personId, SaveFormBody b) =>
            {
                var u = User(c);
                var template = s.Templates.FirstOrDefault(t => t.TemplateId == templateId);
                if (template == null) return Error("Form not found.", 404);
                if (personId != 0 && personId != u.PersonId) return Error("The current operation is not permitted.", 403);
                var controls = Flatten(template.Controls).ToList();
                foreach (var v in b.FormValues ?? new())
                {
                    var control = controls.FirstOrDefault(x => x.DatasourceId == v.DId && x.DatasourceId != 0);
                    if (control == null) return Error($"Unknown field {v.DId}.");
                    if (control.ReadOnly) return Error($"{control.Label} cannot be changed.");
                    if (!IsValid(control, v.Value)) return Error($"{control.Label} is not valid.");
                }
                var from = b.RelevantDate == DateTime.MinValue ? State.Today : Day(b.RelevantDate);
                foreach (var v in b.FormValues ?? new()) s.ProfileValues.Add((u.PersonId, v.DId, from, v.Value));
                return Text("Your details have been saved.");
            });

            api.MapGet("/1/reporteelist", (HttpContext c, int target) =>
                Results.Json((target == 1 ? s.DirectReportees(User(c)) : s.AllReportees(User(c))).Select(p => new
                {
                    p.DisplayName, Code = p.EmployeeCode, p.PersonId, p.EmployeeId, Terminated = false, TerminationDate = DateTime.MinValue, DateOfBirth = DateTime.Parse(p.DateOfBirth, CultureInfo.InvariantCulture)
                })));

            api.MapPost("/1/deviceregistration", (HttpContext c, PushBody b) =>
            {
                var u = User(c);
                if (string.IsNullOrEmpty(b.Handle)) return Error("The device handle is missing.");
                var d = s.PushDevices.FirstOrDefault(x => x.Username == u.Username && (x.InstallationId == b.InstallationId || x.Handle == b.Handle));
                if (d == null) s.PushDevices.Add(d = new PushDevice { InstallationId = s.NextId(), Username = u.Username });
                (d.Handle, d.DeviceName, d.Platform, d.ApplicationType) = (b.Handle, b.DeviceName, b.Platform, b.ApplicationType);
                return Text(d.InstallationId.ToString());
            });

            api.MapPost("/1/deletedeviceregistration", (HttpContext c, PushBody b) =>
                s.PushDevices.RemoveAll(x => x.Username == User(c).Username && (b.Id == -1 || x.InstallationId == b.Id)) == 0
                    ? Error("Device registration not found.", 404) : Text("The device registration has been deleted."));

            api.MapGet("/1/notifications", (HttpContext c) =>
                Results.Json(s.Notifications.Where(n => n.Username == User(c).Username).OrderByDescending(n => n.NotificationDate)
                    .Select(n => new { n.Id, n.Message, n.NotificationDate, n.Read, n.Title, n.Type, n.Data })));

            api.MapPut("/1/notifications", (HttpContext c) =>
            {
                s.Notifications.Where(n => n.Username == User(c).Username).ToList().ForEach(n => n.Read = true);
                return Text("All notifications are read.");
            });

            api.MapDelete("/1/notifications", (HttpContext c) => Text($"{s.Notifications.RemoveAll(n => n.Username == User(c).Username)} notification(s) deleted."));

            api.MapPut("/1/notifications/{id}", (HttpContext c, int id) =>
            {
                var n = s.Notifications.FirstOrDefault(n => n.Id == id && n.Username == User(c).Username);
                if (n == null) return Error("Notification not found.", 404);
                n.Read = true;
                return Text("The notification is read.");
            });

            api.MapDelete("/1/notifications/{id}", (HttpContext c, int id) =>
                s.Notifications.RemoveAll(n => n.Id == id && n.Username == User(c).Username) == 0 ? Error("Notification not found.", 404) : Text("The notification has been deleted."));
        }

        public record Category(string Name);
        public record Line(Category Category, decimal ComponentAmount, string ComponentName, string LeaveAmount, string LeaveName, string Summary);

        /// <summary>
        /// A payslip's lines: the employee's gross pay and deduction lines, then net pay (gross less deductions).
        /// </summary>
        static List<Line> Lines(Person p)
        {
            var lines = p.PayLines.Select(l => new Line(new Category(l.Category), l.Amount, l.Name, l.LeaveAmount, l.LeaveName, l.Summary)).ToList();
            var net = lines.Where(l => l.Category.Name == "Gross Pay").Sum(l => l.ComponentAmount) - lines.Where(l => l.Category.Name == "Deductions").Sum(l => l.ComponentAmount);
            lines.Add(new Line(new Category("Net Pay"), net, "Net Pay", null, null, "Paid to your bank account"));
            return lines;
        }

        static IEnumerable<Control> Flatten(IEnumerable<Control> controls) => controls.SelectMany(x => Flatten(x.Controls ?? new()).Prepend(x));

        static string ValueOf(State s, Person p, int datasourceId, DateTime date) =>
            s.ProfileValues.Where(v => v.PersonId == p.PersonId && v.DatasourceId == datasourceId && v.From <= date).Select(v => v.Value).LastOrDefault();

        static object View(State s, Person p, Control x, DateTime date, bool readOnly) => new
        {
            Config = new { ComboOptions = x.Options }, Controls = x.Controls?.Select(y => View(s, p, y, date, readOnly)), x.ControlType, x.DatasourceId,
            HasFutureValues = s.ProfileValues.Any(v => v.PersonId == p.PersonId && v.DatasourceId == x.DatasourceId && v.From > date), x.Label, x.Mandatory,
            ReadOnly = x.ReadOnly || readOnly, Summary = false, Value = x.DatasourceId == 0 ? null : ValueOf(s, p, x.DatasourceId, date), x.ValueType, ForceIsDirty = false, Width = 0
        };

        static object Simple(State s, Person p, Control x, DateTime date) => new
        {
            Controls = x.Controls?.Select(y => Simple(s, p, y, date)), Name = x.Label,
            Type = x.ControlType == "Group" ? 1 : x.ValueType == "Boolean" ? 2 : 0, Value = ValueOf(s, p, x.DatasourceId, date)
        };

        static bool IsValid(Control x, string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return !x.Mandatory;
            var inv = CultureInfo.InvariantCulture;
            return x.ValueType switch
            {
                "Email" => Regex.IsMatch(value, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"),
                "Date" => DateTime.TryParseExact(value, "dd/MMM/yyyy", inv, DateTimeStyles.None, out _),
                "Time" => DateTime.TryParseExact(value, "h:mm tt", inv, DateTimeStyles.None, out _),
                "Boolean" => value is "true" or "false",
                "Integer" => int.TryParse(value, NumberStyles.Integer, inv, out _),
                "Decimal" or "Money" or "Percentage" or "Rate (5dp)" => decimal.TryParse(value, NumberStyles.Number, inv, out _),
                "List" => x.Options?.Any(o => o[0] == value) ?? false,
                "IRD Number" => Regex.IsMatch(value, @"^\d{2,3}-?\d{3}-?\d{3}$"),
                "Bank Account Number" => Regex.IsMatch(value, @"^(\d{2})(\-?)(\d{4})(\2)(\d{7})(\2)(\d{2,3})$"),
                _ => true
            };
        }
    }
}

/*
 * Checks the payslip, payroll summary, personal profile and push notification endpoints against
 * ApiServer for one signed-in employee. xUnit builds a new instance per test, so the constructor
 * gives every test a fresh server with the same session. Helpers wrap the Payslip and Profile
 * calls so tests can page through payslips, sum their lines by category, and read or save one
 * profile field by its label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalroLio.Core.BusinessLayer.Model;
using DalroLio.Core.BusinessLayer.Model.HR;
using DalroLio.Core.BusinessLayer.Model.Payslip;
using DalroLio.Core.BusinessLayer.Model.PushNotification;
using DalroLio.Core.BusinessLayer.Model.Summary;
using DalroLio.Core.ServiceAccessLayer.API;
using Xunit;
using static DalroLio.Tests.Api.ApiServer;

namespace DalroLio.Tests.Api
{
    public class PayApiTests : IDisposable
    {
        private readonly ApiServer _server = new ApiServer();

        public PayApiTests() => _server.SignIn("alice");

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// An id of 0 gives the latest payslip; any other id gives the one before it.
        /// </summary>
        private static EmployeePayslip Earlier(int payPacketId) => Call<EmployeePayslip>((ok, error) => Payslip.GetEarlierPayslip(payPacketId, ok, error));

        /// <summary>
        /// Sums the lines of one category, and only those named name when it is given; for example
        /// Sum(p, "Deductions", "PAYE") totals the PAYE lines.
        /// </summary>
        private static decimal Sum(EmployeePayslip payslip, string category, string name = null) =>
            payslip.Lines.Where(l => l.Category.Name == category && (name == null || l.ComponentName == name)).Sum(l => l.ComponentAmount);

        [Fact]
        public void Payslips_PageBackAndForth_AndOneIsEmailed()
        {
            var latest = Earlier(0);
            var earlier = Earlier(latest.PayPacketId);
            // Paging forward from the earlier payslip must land back on the latest.
            var later = Call<EmployeePayslip>((ok, error) => Payslip.GetLaterPayslip(earlier.PayPacketId, ok, error));

            // The final argument is the password; a blank one is refused in the next test.
            var message = Call<string>((ok, error) => Payslip.EmailPayslip(latest.PayPacketId, ok, error, "s3cret"));

            Assert.True(latest.IsLatest && !earlier.IsLatest);
            // Consecutive payslips are one week apart by PEDate.
            Assert.Equal(latest.PEDate.AddDays(-7), earlier.PEDate);
            Assert.Equal(latest.PayPacketId, later.PayPacketId);
            Assert.Equal(Sum(latest, "Gross Pay") - Sum(latest, "Deductions"), Sum(latest, "Net Pay"));
            Assert.Contains("alice.brown@example.com", message);
            Assert.Equal(latest.PayPacketId, _server.State.SentMails.Single().PayPacketId);
        }

        [Fact]
        public void EmailPayslip_WithoutPassword_IsRefused()
        {
            // A single space counts as no password: the call fails and no mail is recorded.
            var (_, message) = Fail<string>((ok, error) => Payslip.EmailPayslip(Earlier(0).PayPacketId, ok, error, " "));

            Assert.Contains("password", message);
            Assert.Empty(_server.State.SentMails);
        }

        [Fact]
        public void PayrollSummary_TotalsThePayslipsPaidInTheRange()
        {
            var latest = Earlier(0);
            var earlier = Earlier(latest.PayPacketId);

            // The range runs from the earlier payslip's DCDate to the latest's, so both must
            // count.
            var summary = Call<PayrollSummaryInfo>((ok, error) => PayrollSummary.GetPayrollSummary(earlier.DCDate, latest.DCDate, ok, error));
            var paye = summary.Deductions.Single(d => d.Name == "PAYE");

            // The summary reports floats, so the decimal sums are cast before comparing.
            Assert.Equal((float)(Sum(latest, "Gross Pay") + Sum(earlier, "Gross Pay")), summary.TotalEarnings);
            Assert.Equal((float)(Sum(latest, "Deductions", "PAYE") + Sum(earlier, "Deductions", "PAYE")), paye.Amount);
            // Percentage is a fraction of total earnings, not times 100, checked to four decimal
            // places; 150 of 1000 gives 0.15.
            Assert.Equal(paye.Amount / summary.TotalEarnings, paye.Percentage, 4);
            // An empty string, not null, means no warning.
            Assert.Equal("", summary.Warning);
        }

        /// <summary>
        /// Template 5 is the personal details form id that SignInTests finds in the access info.
        /// Controls are flattened across their groups and one is picked by its label.
        /// </summary>
        private static ControlViewModel Field(string label) =>
            Call<FormViewModel>((ok, error) => Profile.GetPersonalProfile(5, 0, DateTime.Today, ok, error)).Controls.SelectMany(g => g.Controls).Single(c => c.Label == label);

        /// <summary>
        /// Returns the call instead of running it, so it can go to Call or Fail; only this field's
        /// datasource id and value are sent.
        /// </summary>
        private static Action<Action<string>, Func<Exception, string, bool>> Save(ControlViewModel field, string value) => (ok, error) =>
            Profile.SavePersonalProfile(5, 0, new SaveViewModel { formValues = new List<ValueModel> { new ValueModel { dId = field.DatasourceId, value = value } }, relevantDate = DateTime.Today }, ok, error);

        [Fact]
        public void Profile_SavedFieldIsReadBack()
        {
            Call(Save(Field("Mobile Phone"), "027 555 0123"));

            Assert.Equal("027 555 0123", Field("Mobile Phone").Value);
        }

        [Fact]
        public void Profile_InvalidEmail_IsRefusedAndKeepsTheValue()
        {
            var email = Field("Personal Email");

            var (_, message) = Fail(Save(email, "not-an-email"));

            Assert.Equal("Personal Email is not valid.", message);
            // The value read back is the one from before the refused save.
            Assert.Equal(email.Value, Field("Personal Email").Value);
        }

        [Fact]
        public void Notifications_DeviceRegistered_ThenListedMarkedAndDeleted()
        {
            var registration = new PushDeviceRegistration { ApplicationType = "DalroLio", DeviceName = "Pixel 8", Handle = "fcm-token-1", Platform = "gcm" };
            // The registration id comes back as text; sending the same registration twice must
            // give the same id.
            var id = int.Parse(Call<string>((ok, error) => PushNotification.CreateOrUpdateDeviceRegistration(registration, ok, error)));
            var again = int.Parse(Call<string>((ok, error) => PushNotification.CreateOrUpdateDeviceRegistration(registration, ok, error)));
            // A local function, so every call re-reads the list from the server.
            IList<Notification> List() => Call<IList<Notification>>((ok, error) => PushNotification.GetNotifications(ok, error));
            var unread = List().Single(n => !n.Read);

            // Marks the one unread notification as read.
            Call<string>((ok, error) => PushNotification.UpdateNotification(unread.Id, ok, error));
            var afterMark = List();
            // Deletes every notification, so the last List() is empty.
            Call<string>((ok, error) => PushNotification.DeleteNotifications(ok, error));
            Call<string>((ok, error) => PushNotification.DeleteDeviceRegistration(new DeleteModel { ApplicationType = "DalroLio", Id = id }, ok, error));

            Assert.Equal(id, again);
            Assert.Equal(PushNotificationType.Payslip, unread.Type);
            Assert.All(afterMark, n => Assert.True(n.Read));
            Assert.Empty(List());
            // After deleting the registration by the id returned above, the server holds no device
            // for this user.
            Assert.DoesNotContain(_server.State.PushDevices, d => d.Username == "alice");
        }
    }
}

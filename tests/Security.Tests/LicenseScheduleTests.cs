using System;
using System.Threading;
using System.Windows.Forms;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using Xunit;
using LicenseServerStub = OutlookStub.LicenseServerStub;

namespace Security.Tests
{
    public class LicenseScheduleTests : AddinTest
    {
        /// <summary>Starts the check as Outlook does, on a thread with a message loop, so its continuations run here in WaitFor and Pump.
        /// Left to pool threads beside this thread's registry reads, a check's result was now and then never seen under Mono.</summary>
        private static void Check()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            LicenseHelper.Instance.CheckForLicenseValidityAccordingToSchedule();
        }

        /// <summary>Runs this thread's messages for a second, so that a check that should change nothing has had the time to.</summary>
        private static void Pump()
        {
            for (int i = 0; i < 10; i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        [Fact]
        public void FirstRunStartsTheTrial()
        {
            Check();

            Assert.Equal(LicenseStatus.Pending, LicenseHelper.Instance.LicenseStatus);
            Assert.True(LicenseHelper.Instance.IsLicenseValid);
            Assert.Equal(DateTime.Today, LicenseHelper.Instance.LicenseValidityCheckDate.Date);
        }

        [Fact]
        public void WithinTheTrialTheServerIsNotAsked()
        {
            LicenseHelper.Instance.LicenseStatus = LicenseStatus.Pending;
            LicenseHelper.Instance.LicenseValidityCheckDate = DateTime.Now.AddDays(-14);

            Check();
            Pump();

            Assert.Equal(LicenseStatus.Pending, LicenseHelper.Instance.LicenseStatus);
        }

        [Fact]
        public void AfterTheTrialTheServerDecides()
        {
            LicenseHelper.Instance.LicenseStatus = LicenseStatus.Pending;
            LicenseHelper.Instance.LicenseValidityCheckDate = DateTime.Now.AddDays(-16);

            Check();

            WaitFor(() => LicenseHelper.Instance.LicenseStatus == LicenseStatus.Invalid);
            WaitFor(() => LicenseHelper.Instance.LicenseValidityCheckDate.Date == DateTime.Today);
            Assert.False(LicenseHelper.Instance.IsLicenseValid);
        }

        [Theory]
        [InlineData(20, LicenseStatus.Pending)]
        [InlineData(31, LicenseStatus.Expired)]
        public void WithoutAnAnswerTheTrialExpiresAfterThirtyDays(int days, LicenseStatus expected)
        {
            LicenseHelper.Instance.LicenseStatus = LicenseStatus.Pending;
            var checkDate = DateTime.Now.AddDays(-days);
            LicenseHelper.Instance.LicenseValidityCheckDate = checkDate;
            LicenseServerStub.Stop();
            try
            {
                Check();

                WaitFor(() => LicenseHelper.Instance.LicenseStatus == expected);
                Pump();
                Assert.Equal(expected, LicenseHelper.Instance.LicenseStatus);
                Assert.Equal(checkDate.Date, LicenseHelper.Instance.LicenseValidityCheckDate.Date);
            }
            finally
            {
                LicenseServerStub.StartFromEnvironment();
            }
        }
    }
}

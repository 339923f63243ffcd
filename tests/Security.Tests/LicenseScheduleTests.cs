using System;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using Xunit;
using LicenseServerStub = OutlookStub.LicenseServerStub;

namespace Security.Tests
{
    public class LicenseScheduleTests : AddinTest
    {
        [Fact]
        public void FirstRunStartsTheTrial()
        {
            LicenseHelper.Instance.CheckForLicenseValidityAccordingToSchedule();

            Assert.Equal(LicenseStatus.Pending, LicenseHelper.Instance.LicenseStatus);
            Assert.True(LicenseHelper.Instance.IsLicenseValid);
            Assert.Equal(DateTime.Today, LicenseHelper.Instance.LicenseValidityCheckDate.Date);
        }

        [Fact]
        public void WithinTheTrialTheServerIsNotAsked()
        {
            LicenseHelper.Instance.LicenseStatus = LicenseStatus.Pending;
            LicenseHelper.Instance.LicenseValidityCheckDate = DateTime.Now.AddDays(-14);

            LicenseHelper.Instance.CheckForLicenseValidityAccordingToSchedule();
            System.Threading.Thread.Sleep(1000);

            Assert.Equal(LicenseStatus.Pending, LicenseHelper.Instance.LicenseStatus);
        }

        [Fact]
        public void AfterTheTrialTheServerDecides()
        {
            LicenseHelper.Instance.LicenseStatus = LicenseStatus.Pending;
            LicenseHelper.Instance.LicenseValidityCheckDate = DateTime.Now.AddDays(-16);

            LicenseHelper.Instance.CheckForLicenseValidityAccordingToSchedule();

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
                LicenseHelper.Instance.CheckForLicenseValidityAccordingToSchedule();

                WaitFor(() => LicenseHelper.Instance.LicenseStatus == expected);
                System.Threading.Thread.Sleep(1000);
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

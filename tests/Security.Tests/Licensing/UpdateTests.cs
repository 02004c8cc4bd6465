using System;
using System.IO;
using TalteNix.Licensing;
using Xunit;
using IntelliLockLicense = IntelliLock.Licensing.License;

namespace Security.Tests.Licensing
{
    public class UpdateTests
    {
        [Fact]
        public void UpdateTextIsRefusedWhenEmptyOrUnverifiable()
        {
            // Null and "" give the same message; whitespace passes this check and fails a later
            // one with a different message.
            Assert.Equal("TalteNix license update data appears to be empty.", ProcessUpdates.readLicenseUpdateString("").ErrorValue);
            Assert.Equal("TalteNix license update data appears to be empty.", ProcessUpdates.readLicenseUpdateString(null).ErrorValue);
            Assert.Equal("Licensing text empty, please provide a license.", ProcessUpdates.readLicenseUpdateString(" \n ").ErrorValue);
            // Well-formed Base64 that fails verification is refused.
            Assert.StartsWith("TalteNix license update data could not be verified", ProcessUpdates.readLicenseUpdateString("QUJDRA==").ErrorValue);
        }

        [Fact]
        public void DecryptedBytesParseByTagAndRefuseTheDateEncoding()
        {
            // An unknown tag is an empty maintenance update; a stream that ends early throws; a
            // known layout reaches the legacy date encoding, which is not in the tree.
            var unknown = LicenseReading.read(new byte[] { 9, 0 }).ResultValue;
            // An unknown tag yields no serials and DateTime.MinValue as the date, not an error.
            Assert.Equal(LicenseUpdate.NewMaintenance(new MaintenanceInfo(new ushort[0], DateTime.MinValue)), unknown);
            Assert.Throws<EndOfStreamException>(() => LicenseReading.read(new byte[] { 0, 0, 2, 0, 1, 0 }));
            Assert.Throws<NotSupportedException>(() => LicenseReading.read(new byte[] { 0, 0, 1, 0, 1, 0, 5, 0 }));
        }

        [Fact]
        public void MaintenanceUpdateGoesToEachDongleTypeBySerialAndFindsNone()
        {
            var update = LicenseUpdate.NewMaintenance(new MaintenanceInfo(new ushort[] { 1234, 3000 }, DateTime.UtcNow.AddYears(1)));
            var message = ProcessUpdates.applyUpdate(update).ResultValue;
            // One line per serial, joined with Environment.NewLine, in reverse of the given order.
            Assert.Equal("Dongle 3000: Dongle not found" + Environment.NewLine + "Dongle 1234: Dongle not found", message);
        }

        [Fact]
        public void ExpiredUpdatesAreRefusedBeforeTouchingDongleOrFile()
        {
            var expired = DateTime.UtcNow.AddDays(-1);
            const string expiredMessage = "TalteNix license update file has expired and cannot be applied.";
            var full = new FullUpdateInfo(expired, LicenseTypeEnum.Fixed, LicenseTypeOptions.NewFixedOptions(false), Lifetime.Permanent, DongleType.SuperPro, DateTime.UtcNow.AddYears(1), 1234);
            Assert.Equal(expiredMessage, ProcessUpdates.applyUpdate(LicenseUpdate.NewFull(full)).ErrorValue);

            var software = new SoftwareInfo(new byte[] { 1, 2, 3 }, expired);
            Assert.Equal(expiredMessage, ProcessUpdates.applyUpdate(LicenseUpdate.NewSoftware(software)).ErrorValue);
            // The licence file path resolves against AppContext.BaseDirectory.
            Assert.False(File.Exists(Path.Combine(AppContext.BaseDirectory, "TalteNix.license")));
        }

        [Fact]
        public void InDateUpdatesReplaceTheLicenceFileOnceAndReachTheDongle()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "TalteNix.license");
            var software = LicenseUpdate.NewSoftware(new SoftwareInfo(new byte[] { 1, 2, 3 }, DateTime.UtcNow.AddDays(1)));
            try
            {
                // The first apply writes the file and a .bak with the same bytes; applying the
                // same update again is an error, not a rewrite.
                Assert.StartsWith("Successfully updated the license.", ProcessUpdates.applyUpdate(software).ResultValue);
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file + ".bak"));
                Assert.StartsWith("The license from the TalteNix update file is identical", ProcessUpdates.applyUpdate(software).ErrorValue);
            }
            finally
            {
                // Deleted even when an assertion fails, because the expired-update test asserts
                // that this file does not exist.
                File.Delete(file);
                File.Delete(file + ".bak");
            }

            // The update's own expiry decides, not the maintenance date it carries to the dongle.
            var full = new FullUpdateInfo(DateTime.UtcNow.AddDays(1), LicenseTypeEnum.Fixed, LicenseTypeOptions.NewFixedOptions(false), Lifetime.Permanent, DongleType.SuperPro, DateTime.UtcNow.AddDays(-1), 1234);
            Assert.Equal("Dongle 1234: Dongle not found", ProcessUpdates.applyUpdate(LicenseUpdate.NewFull(full)).ResultValue);
        }

        [Fact]
        public void LicenceFileIsRefusedWithTheReason()
        {
            var file = new IntelliLockLicense();
            // A default licence object carries no maintenance key.
            var read = LicenseScanning.LicenseFileReader.Instance.Invoke(file);
            Assert.Equal(LicenseReadError.NewSoftwareFileError("Key Maintenance not found in license file"), read.ErrorValue);

            // Without a hardware lock the file is refused even before its contact data is read.
            var error = Assert.IsType<LicenseReadError.SoftwareFileError>(SoftwareLicenseInternal.createLicenseData(file).ErrorValue);
            Assert.StartsWith("License Expired on", error.Item);
            // With no contact data the customer is NoId.
            Assert.Equal(Customer.NoId, SoftwareLicenseInternal.getCustomer(file));
        }
    }
}

using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using TalteNix.Licensing;
using Xunit;

namespace Security.Tests.Licensing
{
    public class DongleTests
    {
        private static readonly DongleSharingOptions NoSharing = new DongleSharingOptions(false, false);

        /// <summary>
        /// Choice1Of2 asks for hardware of one type; Choice2Of2 carries an in-memory Block and the
        /// type it emulates.
        /// </summary>
        private static FSharpChoice<DongleType, Tuple<Block, DongleType>> OfType(DongleType type)
        {
            return FSharpChoice<DongleType, Tuple<Block, DongleType>>.NewChoice1Of2(type);
        }

        [Fact]
        public void ScanFindsNoDongleAndStopsAtTheFirstEmptySlot()
        {
            // The driver stand-ins answer "unit not found" / no keys: the scan ends at slot 1 with one
            // init failure instead of trying all twelve slots or throwing DllNotFoundException.
            var superPro = Dongle.readAllDonglesOfType(OfType(DongleType.SuperPro), NoSharing).ToList();
            var failed = Assert.IsType<Dongle.DongleReadResult.DongleInitFailed>(Assert.Single(superPro));
            Assert.Equal(LicenseReadError.NewNoProviderFound("SP1: Dongle not found: Unit not found"), failed.Item);

            var keyLok = Dongle.getAllDongleLicensesOfType(NoSharing, DongleType.KeyLok).ToList();
            // KeyLok reports its single failure under KL1, without a detail text.
            Assert.Equal(LicenseReadError.NewNoProviderFound("KL1: Dongle not found"), Assert.Single(keyLok).ErrorValue);

            // The same empty scan surfaces as one error result.
            Assert.True(Assert.Single(Dongle.getAllDonglesOfType(NoSharing, DongleType.SuperPro)).IsError);
        }

        [Fact]
        public void WritingOrZeroingADongleFindsNoDevice()
        {
            var lifetime = new LicenseLifetime(Lifetime.Permanent, DateTime.UtcNow.Date.AddYears(1));
            var written = LicenseWriting.writeFullLicenseToDongle(DongleType.SuperPro, lifetime, LicenseTypeOptions.NewFixedOptions(true), 1234);
            // A write looks the dongle up by serial; an absent serial is a NoProviderFound error
            // naming that serial, not an exception.
            Assert.Equal(LicenseReadError.NewNoProviderFound("Dongle with the specified serial number 1234 was not found"), written.ErrorValue);

            var zeroed = LicenseWriting.zeroOutDongle(3001, DongleType.KeyLok);
            Assert.Equal(LicenseReadError.NewNoProviderFound("Dongle with the specified serial number 3001 was not found"), zeroed.ErrorValue);
        }

        [Fact]
        public void AnInMemoryDebugBlockMeetsTheAbsentKeyTablesAndIsRefused()
        {
            // Whatever a caller puts in a debug block, its cells are read through the key tables,
            // which are not in the tree: the read refuses instead of passing an empty check.
            foreach (var emulation in new[] { DongleType.SuperPro, DongleType.KeyLok })
            {
                var block = new Block();
                var debug = FSharpChoice<DongleType, Tuple<Block, DongleType>>.NewChoice2Of2(Tuple.Create(block, emulation));
                Assert.Throws<NotSupportedException>(() => Dongle.readAllDonglesOfType(debug, NoSharing).ToList());

                var data = new DongleData(new DongleInfo(1, 0, emulation), DongleBlock.NewDebug(block, emulation));
                Assert.Throws<NotSupportedException>(() => Dongle.verifyConstantKeyCodes(data));
                Assert.Throws<NotSupportedException>(() => Dongle.readLicense(NoSharing, data));
            }
        }

        [Fact]
        public void OptionsAreDecodedFromTheirMarkerCellsPerLicenceType()
        {
            // Only the two marker cells get the given values; every other cell reads 0.
            FSharpFunc<TalteNixCell, ushort> Cells(ushort cli, ushort pdf) =>
                FuncConvert.FromFunc<TalteNixCell, ushort>(cell => cell == TalteNixCell.CLIAutomation ? cli : cell == TalteNixCell.PdfCreator ? pdf : (ushort)0);

            // Options depend on the licence type: Fixed reads only the CLI marker, Enterprise only
            // the PDF marker, Floating neither; a marker value off by one yields nothing.
            Assert.Equal(new[] { LicenseOptionType.AllowCli }, Dongle.readOptions(Cells(29843, 3798), LicenseType.Fixed));
            Assert.Empty(Dongle.readOptions(Cells(29842, 3798), LicenseType.Fixed));
            Assert.Equal(new[] { LicenseOptionType.PdfCreatorEnabled }, Dongle.readOptions(Cells(29843, 3798), LicenseType.Enterprise));
            Assert.Empty(Dongle.readOptions(Cells(29843, 0), LicenseType.Enterprise));
            Assert.Empty(Dongle.readOptions(Cells(29843, 3798), LicenseType.Floating));
        }

        [Fact]
        public void MaintenanceOnAbsentDonglesReportsEachSerialNotFound()
        {
            // Each serial gets its own outcome, duplicates included, in reverse order of the
            // request.
            var outcomes = Dongle.applyMaintenance(OfType(DongleType.SuperPro), DateTime.UtcNow.AddYears(1), new ushort[] { 12, 34, 12 });
            Assert.Equal(new[] { 12, 34, 12 }.Reverse().Select(sn => Tuple.Create((ushort)sn, "Dongle not found")), outcomes.Select(o => o.ErrorValue));
        }
    }
}

using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using TalteNix.Licensing;
using Xunit;

namespace Security.Tests.Licensing
{
    public class MergeTests
    {
        private static readonly DateTime Today = DateTime.UtcNow.Date;

        /// <summary>
        /// A dongle-sourced licence with seats for two products and maintenance ending the given
        /// number of days from today.
        /// </summary>
        private static License Make(LicenseType type, Lifetime lifetime, int maintenanceDays, Customer customer, ushort arcGis, ushort evs, params LicenseOptionType[] options)
        {
            var seats = ListModule.OfArray(new[]
            {
                Tuple.Create(TalteNixProduct.EnterVolForArcGis, arcGis),
                Tuple.Create(TalteNixProduct.EarthVolumetricStudio, evs),
            });
            return new License(ProviderSource.NewDongle(new DongleInfo(1, arcGis, DongleType.SuperPro)), seats, type, lifetime, Today.AddDays(maintenanceDays), customer, ListModule.OfArray(options));
        }

        /// <summary>
        /// A License becomes an Ok result; anything else must be a LicenseReadError or the cast
        /// throws.
        /// </summary>
        private static LicenseMerge Merge(params object[] results)
        {
            return LicenseMergingInternal.mergeLicenses(results.Select(r => r is License l
                ? FSharpResult<License, LicenseReadError>.NewOk(l)
                : FSharpResult<License, LicenseReadError>.NewError((LicenseReadError)r)));
        }

        private static ushort Seats(License license, TalteNixProduct product)
        {
            // Single throws when the product is missing or listed twice.
            return license.mb.Single(seat => seat.Item1 == product).Item2;
        }

        [Fact]
        public void NoneOrOneValidLicenceIsPassedThroughWithTheErrorsAndTheirStatusCode()
        {
            var notFound = LicenseReadError.NewNoProviderFound("SP1: Dongle not found: Unit not found");
            var fileError = LicenseReadError.NewSoftwareFileError("Key Maintenance not found in license file");
            var keyLok = LicenseReadError.NewNoProviderFound("KL1");

            var none = Merge(notFound, fileError, keyLok);
            // Without a valid licence every error is kept, in input order.
            Assert.Equal(MergeResult.NoValidLicense, none.result);
            Assert.Equal(new[] { notFound, fileError, keyLok }, none.errors);
            // The status code joins the codes of the NoProviderFound errors, SP1 then KL1; the
            // file error adds none.
            Assert.Equal("SP1KL1", none.statusCode);

            var fixedLicence = Make(LicenseType.Fixed, Lifetime.Permanent, 10, Customer.NoId, 1, 1);
            var single = Merge(notFound, fixedLicence);
            // One valid licence comes back as it is, not rebuilt with the Merge source.
            Assert.Equal(MergeResult.NewSingleProvider(fixedLicence), single.result);
            Assert.Equal("SP1", single.statusCode);
        }

        [Fact]
        public void MergeTakesHighestTypeTemporaryLifetimeEarliestDateRichestCustomerAndSumsSeats()
        {
            var expires = Today.AddDays(30);
            var fixedLicence = Make(LicenseType.Fixed, Lifetime.Permanent, 10, Customer.NewId(7), 2, 1, LicenseOptionType.AllowCli);
            var floating = Make(LicenseType.Floating, Lifetime.NewTemporary(expires), 20, Customer.NewNameAndId(9, "Acme"), 3, 5, LicenseOptionType.PdfCreatorEnabled, LicenseOptionType.AllowCli);

            // Floating outranks Fixed, Temporary outranks Permanent, the earlier maintenance date
            // wins, a customer with name and id beats an id alone, and options are united without
            // duplicates.
            var merged = Assert.IsType<MergeResult.Merged>(Merge(fixedLicence, floating).result);
            var licence = merged.Item1;
            Assert.Equal(ProviderSource.Merge, licence.ma);
            Assert.Equal(LicenseType.Floating, licence.mc);
            Assert.Equal(Lifetime.NewTemporary(expires), licence.md);
            Assert.Equal(Today.AddDays(10), licence.me);
            Assert.Equal(Customer.NewNameAndId(9, "Acme"), licence.mf);
            Assert.Equal(new[] { LicenseOptionType.AllowCli, LicenseOptionType.PdfCreatorEnabled }, licence.mg);
            // Seats add up across licences: 2 + 3 = 5.
            Assert.Equal(5, Seats(licence, TalteNixProduct.EnterVolForArcGis));
            // Fixed licences add no floating seats; the PDF option grants every PDF seat.
            Assert.Equal(5, Seats(licence, TalteNixProduct.EarthVolumetricStudio));
            Assert.Equal(ushort.MaxValue, Seats(licence, TalteNixProduct.PdfCreator));
            // The source licences are kept in input order.
            Assert.Equal(new[] { fixedLicence, floating }, merged.Item2);

            // Two temporaries keep the earlier expiry; a later permanent does not undo it.
            var earlier = Make(LicenseType.Fixed, Lifetime.NewTemporary(Today.AddDays(5)), 40, Customer.NoId, 0, 0);
            Assert.Equal(Lifetime.NewTemporary(Today.AddDays(5)), ((MergeResult.Merged)Merge(floating, earlier, fixedLicence).result).Item1.md);
        }

        [Fact]
        public void EnterpriseCapsFloatingSeatsAndSeatSumsMayNotOverflow()
        {
            var floating = Make(LicenseType.Floating, Lifetime.Permanent, 10, Customer.NoId, 0, 5);
            var enterprise = Make(LicenseType.Enterprise, Lifetime.Permanent, 10, Customer.NoId, 0, 1);
            // Enterprise wins and makes floating seats unlimited; PDF seats stay 0 because neither
            // licence has the PDF option.
            var merged = ((MergeResult.Merged)Merge(floating, enterprise).result).Item1;
            Assert.Equal(LicenseType.Enterprise, merged.mc);
            Assert.Equal(ushort.MaxValue, Seats(merged, TalteNixProduct.EarthVolumetricStudio));
            Assert.Equal(0, Seats(merged, TalteNixProduct.PdfCreator));

            var big = Make(LicenseType.Fixed, Lifetime.Permanent, 10, Customer.NoId, 40000, 0);
            var bigger = Make(LicenseType.Fixed, Lifetime.Permanent, 10, Customer.NoId, 30000, 0);
            // 40000 + 30000 = 70000 exceeds 65535, which throws instead of wrapping or clamping.
            Assert.Throws<OverflowException>(() => Merge(big, bigger));
        }
    }
}

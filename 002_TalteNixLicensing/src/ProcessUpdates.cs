/*
 * Turns license update text into a LicenseUpdate and applies it. readLicenseUpdateString rejects
 * empty text, then hands it to LicenseReading.readLicense. applyUpdate picks a path by update
 * kind. Full and software updates first go through checkExpiration with their updateExpiration,
 * and an Error at any step ends the chain. A full update then becomes a maintenance update, while
 * a software update overwrites the license file and saves a backup.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Reflection;
using Microsoft.FSharp.Linq.RuntimeHelpers;
namespace TalteNix.Licensing
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class ProcessUpdates
    {
        internal static FSharpResult<string, string> applyFullUpdate(FullUpdateInfo update)
        {
            // Once checkExpiration returns Ok, the full update is rebuilt as a MaintenanceInfo
            // holding only its one serial number and maintenance date. An Error from
            // checkExpiration is returned unchanged, so no maintenance update is applied.
            return ResultModule.Bind<FullUpdateInfo, string, string>(FSharpFunc<FullUpdateInfo, FSharpResult<string, string>>.FromConverter(x => applyMaintenanceUpdate<string>(new MaintenanceInfo(new[] { x.serialNumber }, x.maintenanceDate))), checkExpiration<FullUpdateInfo>(update, update.updateExpiration));
        }
        internal static FSharpFunc<SoftwareInfo, FSharpResult<string, TError>> applySoftwareUpdate<TError>()
        {
            // This is returned as a function so it can be passed to Bind. It never produces Error,
            // so TError only fixes the result type.
            return FSharpFunc<SoftwareInfo, FSharpResult<string, TError>>.FromConverter(update =>
            {
                LicenseFile.replaceFileContents(update.softwareLicData);
                LicenseFile.saveBackup();
                return FSharpResult<string, TError>.NewOk("Successfully updated the license.\nThe license update file is no longer needed. Please delete the TalteNix license update file.");
            });
        }
        internal static FSharpResult<string, string> applySoftwareUpdate(SoftwareInfo update)
        {
            FSharpFunc<SoftwareInfo, FSharpResult<SoftwareInfo, string>> validate = FSharpFunc<SoftwareInfo, FSharpResult<SoftwareInfo, string>>.FromConverter(update2 =>
            {
             // If fileIsApplied reports this license data as already present at the license file
             // path, the update is rejected before anything is written.
             return LicenseFile.fileIsApplied(LicenseFile.getLicenseFilePath, update2.softwareLicData)?FSharpResult<SoftwareInfo, string>.NewError("The license from the TalteNix update file is identical to the current license.\nThis update has already been applied and the license update file is no longer needed. Please delete the TalteNix license update file."):FSharpResult<SoftwareInfo, string>.NewOk(update2);
             });
            // The Binds read from the inside out: expiration check, then the already-applied
            // check, then the write. Only Ok values reach the next step.
            return ResultModule.Bind<SoftwareInfo, string, string>(applySoftwareUpdate<string>(), ResultModule.Bind<SoftwareInfo, SoftwareInfo, string>(validate, checkExpiration<SoftwareInfo>(update, update.updateExpiration)));
        }
        public static FSharpResult<LicenseUpdate, string> readLicenseUpdateString(string text)
        {
            FSharpFunc<string, FSharpResult<LicenseUpdate, string>> readLicenseUpdateUsingReadLicenseFunction = FSharpFunc<string, FSharpResult<LicenseUpdate, string>>.FromConverter(licenseText =>  LicenseReading.readLicense(licenseText));
            // Null and "" both give the empty-data Error, so readLicense is never called with
            // them.
            FSharpResult<string, string> checkEmpty = string.IsNullOrEmpty(text) ? FSharpResult<string, string>.NewError("TalteNix license update data appears to be empty.") : FSharpResult<string, string>.NewOk(text);
            return ResultModule.Bind<string, LicenseUpdate, string>(readLicenseUpdateUsingReadLicenseFunction, checkEmpty);
        }
        public static FSharpResult<string, string> applyUpdate(LicenseUpdate licenseUpdate)
        {
            LicenseUpdate licenseUpdate2 = licenseUpdate;
            // Maintenance is tested first, then Full. Any other case is cast to Software.
            return licenseUpdate2.IsMaintenance?applyMaintenanceUpdate<string>(((LicenseUpdate.Maintenance) licenseUpdate2).Item):(licenseUpdate2.IsFull?applyFullUpdate(((LicenseUpdate.Full) licenseUpdate2).Item):applySoftwareUpdate(((LicenseUpdate.Software) licenseUpdate2).Item));
        }
    }
}

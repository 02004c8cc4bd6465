/*
 * Reads, checks and writes license data kept in a buffer of 16-bit cells from a hardware dongle,
 * with one path for each DongleBlock case: KeyLok, SuperPro and Debug. A Debug block whose
 * emulation tag is 1 follows the KeyLok cell layout; any other Debug block follows the SuperPro
 * layout. getMap turns logical TalteNixCell names into buffer indices, and readCell, readDate and
 * writeDate build on it; SuperPro writes also set flags in _dirtyBlock, which flush passes on when
 * the buffer is sent to the device. readLicense chains its checks through Result binds, so the
 * first error stops the chain, and then updates the hardware id. foldOverDongles initializes
 * dongle indices 1 to 12 in turn and feeds each result to a folder, which readAllDonglesOfType,
 * applyToDongleBySerial and applyMaintenance use to act on every attached dongle or on chosen
 * serials.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace TalteNix.Licensing
{
    public static partial class Dongle
    {
        public const ushort MinVersionRequired = 700;

        /// <summary>
        /// Raw cell locations from beginning of block.
        /// </summary>
        internal static int getMap(DongleData data, TalteNixCell cell)
        {
            // KeyLok blocks, and Debug blocks whose emulation tag is 1, index through
            // KeyLokFortress.cellMap. Every other case, meaning SuperPro and Debug with any other
            // tag, uses Superpro.cellMap. verifyConstantKeyCodes, readDate and writeDate repeat
            // this same test, so adding a dongle kind means changing each of them.
            // writeKeyConstants instead compares the emulation with DongleType.SuperPro.
            switch (data.lt)
            {
                case DongleBlock.KeyLok k:
                    return KeyLokFortress.cellMap[cell];
                case DongleBlock.Debug d when (d._emulation.Tag == 1):
                    return KeyLokFortress.cellMap[cell];
                default:
                    return Superpro.cellMap[cell];
            }
        }

        /// <summary>
        /// Takes TalteNixCell and returns the value stored in the cell's block, taking into account the dongle type.
        /// </summary>
        public static ushort readCell(DongleData data, TalteNixCell cell)
        {
            // The value comes only from the in-memory Block.buffer, so it includes writes that
            // have not been flushed yet. No device access happens here.
            var index = getMap(data, cell);
            return data.Block.buffer[index];
        }

        /// <summary>
        /// index is a raw buffer position and is not passed through getMap, so callers have to map
        /// the cell first, as writeCellRawFn does. An index outside the buffer throws from the
        /// array access.
        /// </summary>
        public static void writeCellAt(DongleData data, int index, ushort value)
        {
            data.Block.buffer[index] = value;

            // Only the SuperPro case tracks dirty cells. KeyLok flush sends the whole buffer and
            // Debug flush sends nothing, so those cases need no flag.
            switch (data.lt)
            {
                case DongleBlock.SuperPro s:
                    s._dirtyBlock[index] = true;
                    break;
            }
        }

        /// <summary>
        /// Reads the constant cell to verify the license type as specified in data.
        /// </summary>
        internal static FSharpResult<LicenseType, string> getLicenseType(DongleData data)
        {
            // Both cells must match one of the three listed pairs. A correct value in one cell
            // paired with any other value in the other cell falls through to the error case.
            var pa = readCell(data, TalteNixCell.LicenseTypeA);
            var pb = readCell(data, TalteNixCell.LicenseTypeB);

            switch (pa)
            {
                case (ushort)48329 when pb == 3:
                    return FSharpResult<LicenseType, string>.NewOk(LicenseType.Floating);

                case (ushort)3283 when pb == 12337:
                    return FSharpResult<LicenseType, string>.NewOk(LicenseType.Fixed);

                case (ushort)18342 when pb == 51092:
                    return FSharpResult<LicenseType, string>.NewOk(LicenseType.Enterprise);

                default:
                    return FSharpResult<LicenseType, string>.NewError("Hardware dongle incorrectly specified.");
            }
        }

        /// <summary>
        /// Checks that every fixed key code sits at its expected raw address. This is the first
        /// buffer-content check in readLicense, and it runs before the license type is read.
        /// </summary>
        internal static FSharpResult<Unit, string> verifyConstantKeyCodes(DongleData dongle)
        {
            // Each table entry is an (address, code) pair, and address indexes the buffer directly
            // without getMap.
            bool codeMatches(Tuple<int, ushort> tupledArg)
            {
                var address = tupledArg.Item1;

                var code = tupledArg.Item2;

                return dongle.Block.buffer[address] == code;
            }

            // Uses the same layout test as getMap: KeyLok, or Debug with emulation tag 1, uses the
            // KeyLok table, and everything else uses the SuperPro table.
            var constants = dongle.lt is DongleBlock.KeyLok || (dongle.lt is DongleBlock.Debug d && d._emulation.Tag == 1)
                ? KeyLokFortress.constantKeyCodes
                : Superpro.constantKeyCodes;

            // Array.forall is true for an empty table, so an empty constant table would pass. A
            // single mismatched address turns the result into the same generic error message that
            // getLicenseType uses.
            return ArrayModule.ForAll(FuncConvert.FromFunc<Tuple<int, ushort>, bool>(codeMatches), constants)
                ? FSharpResult<Unit, string>.NewOk(null)
                : FSharpResult<Unit, string>.NewError("Hardware dongle incorrectly specified.");
        }

        /// <summary>
        /// Copies each (index, code) pair of the table that fits the block kind into the buffer, so
        /// that verifyConstantKeyCodes passes afterwards. Only the SuperPro case marks the written
        /// cells dirty. KeyLok and Debug changes stay in the buffer until flush, which for KeyLok
        /// sends the whole buffer. A DongleBlock case that none of the three branches matches is
        /// left unchanged.
        /// </summary>
        public static void writeKeyConstants(DongleData dongle)
        {
            switch (dongle.lt)
            {
                case DongleBlock.KeyLok keyLok:
                    var block = keyLok._block;
                    var constantKeyCodes = KeyLokFortress.constantKeyCodes;
                    // The null check and its "array" parameter name match what Array.iter would
                    // throw for a null array.
                    if (constantKeyCodes == null) { throw new ArgumentNullException("array"); }

                    for (var i = 0; i < constantKeyCodes.Length; i++)
                    {
                        var keyCode = constantKeyCodes[i];
                        var index = keyCode.Item1;
                        var code = keyCode.Item2;
                        block.buffer[index] = code;
                    }

                    break;
                case DongleBlock.Debug debug:
                    var emulation = debug._emulation;
                    block = debug._block;
                    // For Debug blocks the table is chosen by comparing the emulation with
                    // DongleType.SuperPro, not by emulation tag 1 as in getMap.
                    var constants = emulation.Equals(DongleType.SuperPro, LanguagePrimitives.GenericEqualityComparer)
                        ? Superpro.constantKeyCodes
                        : KeyLokFortress.constantKeyCodes;

                    if (constants == null) { throw new ArgumentNullException("array"); }

                    for (var i = 0; i < constants.Length; i++)
                    {
                        var keyCode = constants[i];
                        var index = keyCode.Item1;
                        var code = keyCode.Item2;
                        block.buffer[index] = code;
                    }

                    break;
                case DongleBlock.SuperPro superPro:
                    var dirtyBlock = superPro._dirtyBlock;
                    block = superPro._block;

                    var superproKeys = Superpro.constantKeyCodes;
                    if (superproKeys == null) { throw new ArgumentNullException("array"); }

                    for (var i = 0; i < superproKeys.Length; i++)
                    {
                        var keyCode = superproKeys[i];

                        var index = keyCode.Item1;

                        var code = keyCode.Item2;

                        block.buffer[index] = code;
                        // Marking each written index dirty makes a later flush send these cells to
                        // the SuperPro device.
                        dirtyBlock[index] = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Takes TalteNixCell that holds the date information and DongleData structure and returns a FSharpResult.Ok of DateTime object,
        /// or a FSharpResult.Error with error message if the retrieved date is incorrect.
        /// </summary>
        internal static FSharpResult<DateTime, string> readDateInternal(DongleData data, bool monthFirst, TalteNixCell cell)
        {
            // A date takes three consecutive cells starting at the mapped index: two for day and
            // month, in an order set by monthFirst, and the third for the year.
            var index = getMap(data, cell);
            var p1 = data.Block.buffer[index];
            var p2 = data.Block.buffer[index + 1];
            var p3 = data.Block.buffer[index + 2];

            // With cells [a, b, c], monthFirst false gives day a and month b, while monthFirst
            // true gives month a and day b; c is always the year. For example, [13, 2, y] reads as
            // day 13 of month 2 when monthFirst is false, but as month 13 when it is true, which
            // then fails below.
            var rp1 = monthFirst ? p2 : p1;
            var rp2 = monthFirst ? p1 : p2;

            try
            {
                // The DateTime constructor throws for a month outside 1 to 12, a day past the
                // month's end or a year of 0. All of these, and any other exception, become an
                // Error instead of escaping.
                return FSharpResult<DateTime, string>.NewOk(new DateTime(p3, rp2, rp1));
            }
            catch (Exception)
            {
                // The message names the cell through %A formatting, so callers can tell which date
                // cell was malformed.
                return FSharpResult<DateTime, string>.NewError(PrintfModule.PrintFormatToStringThen<FSharpFunc<TalteNixCell, string>>(new PrintfFormat<FSharpFunc<TalteNixCell, string>, Unit, string, string, TalteNixCell>("Incorrectly specified date format for %A")).Invoke(cell));
            }
        }

        /// <summary>
        /// Routes each date read to the cell layout of the dongle kind. The KeyLok layout stores
        /// every date with the day first. The SuperPro layout uses a legacy reader for two cells
        /// and the month-first order for LastReadDate.
        /// </summary>
        public static FSharpResult<DateTime, string> readDate(DongleData data, TalteNixCell cell)
        {
            switch (data.lt)
            {
                case DongleBlock.KeyLok k:
                    return readDateInternal(data, false, cell);
                case DongleBlock.Debug d when (d._emulation.Tag == 1):
                    return readDateInternal(data, false, cell);
                default:
                    switch (cell)
                    {
                        case TalteNixCell.MaintenanceDate:
                        case TalteNixCell.TempDeathDate:
                            // Superpro.readDateLegacy decodes these two cells; readDateInternal is
                            // not used for them.
                            return Superpro.readDateLegacy<string>(data, cell);

                        case TalteNixCell.LastReadDate:
                            // On the SuperPro layout LastReadDate is stored month first, unlike
                            // the KeyLok layout.
                            var monthFirst = true;
                            return readDateInternal(data, monthFirst, cell);
                    }
                    // Reached on the SuperPro layout for any cell other than the three date cells;
                    // the KeyLok branches accept any cell.
                    return FSharpResult<DateTime, string>.NewError("Non-date cell provided when reading date");
            }

        }

        /// <summary>
        /// Mirrors readDateInternal: it writes day, month and year into three consecutive cells,
        /// and monthFirst puts the month at the mapped index and the day right after it. It sets no
        /// dirty flags; writeDate does that for SuperPro.
        /// </summary>
        internal static void writeDateInternal(DongleData data, bool monthFirst, TalteNixCell cell, DateTime date)
        {
            var index = getMap(data, cell);

            int d, m;
            if (monthFirst)
            {
                d = index + 1;
                m = index;
            }
            else
            {
                d = index;
                m = index + 1;
            }
            // Day (1 to 31), month (1 to 12) and year (1 to 9999) from DateTime all fit in a
            // ushort, so the casts do not truncate.
            data.Block.buffer[d] = (ushort)date.Day;
            data.Block.buffer[m] = (ushort)date.Month;
            data.Block.buffer[index + 2] = (ushort)date.Year;
        }

        /// <summary>
        /// Writes a date into the buffer using the same layout choices as readDate, so a value
        /// written here reads back through readDate. It does not touch the device; flush or the raw
        /// writers do that.
        /// </summary>
        public static void writeDate(DongleData data, TalteNixCell cell, DateTime date)
        {
            void writeByCell()
            {
                switch (cell)
                {
                    case TalteNixCell.MaintenanceDate:
                        Superpro.writeDateLegacy(data, cell, date);
                        break;

                    case TalteNixCell.TempDeathDate:
                        // For TempDeathDate the current UTC time is stored, not the date argument.
                        Superpro.writeDateLegacy(data, cell, DateTime.UtcNow);
                        break;

                    case TalteNixCell.LastReadDate:
                        writeDateInternal(data, true, cell, date);
                        break;
                }
            }

            // KeyLok and Debug with emulation tag 1 write any cell day first. Other Debug blocks
            // take the per-cell SuperPro path but have no dirty flags. The default case is
            // SuperPro, which also marks the cell dirty.
            switch (data.lt)
            {
                case DongleBlock.KeyLok k:
                    writeDateInternal(data, false, cell, date);
                    break;
                case DongleBlock.Debug d when (d._emulation.Tag == 1):
                    writeDateInternal(data, false, cell, date);
                    break;
                case DongleBlock.Debug _:
                    writeByCell();
                    break;
                default:
                    writeByCell();
                    var index = getMap(data, cell);
                    // setCellDirty runs even when cell is not one of the three date cells,
                    // although writeByCell then writes nothing.
                    Superpro.setCellDirty(cell, data.lt, true);
                    break;
            }
        }

        /// <summary>
        /// Retrieve MaintenanceDate; for an Enterprise license an expired maintenance date is an error.
        /// </summary>
        internal static FSharpResult<DateTime, string> getMaintenance(DongleData data, LicenseType licenseType)
        {
            // Compares the date with today's UTC date at midnight. A maintenance date equal to
            // today still passes, and licenses that are not Enterprise never fail here.
            FSharpResult<DateTime, string> verifyMaintenanceDateExpiry(DateTime maintenance)
            {
                if (licenseType.Equals(LicenseType.Enterprise, LanguagePrimitives.GenericEqualityComparer)) // checks if the maintenance date on an Enterprise license has expired
                {
                    if (maintenance < DateTime.UtcNow.Date) { return FSharpResult<DateTime, string>.NewError("Maintenance date of Enterprise license expired."); }
                }
                return FSharpResult<DateTime, string>.NewOk(maintenance);
            }

            // If MaintenanceDate cannot be read, readDate's error passes through unchanged and the
            // expiry check is skipped.
            return ResultModule.Bind(FuncConvert.FromFunc<DateTime, FSharpResult<DateTime, string>>(verifyMaintenanceDateExpiry), readDate(data, TalteNixCell.MaintenanceDate));
        }

        /// <summary>
        /// Reads LifetimeA and LifetimeB. If they hold the permanent pair the result is Permanent;
        /// otherwise the license is treated as temporary, and both TempDeathDate and LastReadDate
        /// have to be readable and consistent with the current UTC time.
        /// </summary>
        internal static FSharpResult<Lifetime, string> getLifetime(DongleData data)
        {
            FSharpResult<Lifetime, string> verifyLifetime(DateTime tempDeathDate)
            {
                FSharpResult<Lifetime, string> verifyDateTime(DateTime lastReadDate)
                {
                    var now = DateTime.UtcNow;

                    // now has to be strictly later than tempDeathDate to fail. When the date comes
                    // from readDateInternal it has no time part, so the license counts as expired
                    // from the start of that UTC day.
                    if (DateTime.Compare(now, tempDeathDate) > 0)
                    {
                        return FSharpResult<Lifetime, string>.NewError("TalteNix license file has expired and cannot be applied.");
                    }

                    // A LastReadDate later than now is rejected. LastReadDate is only read once
                    // the expiry check has passed.
                    if (DateTime.Compare(now, lastReadDate) < 0)
                    {
                        return FSharpResult<Lifetime, string>.NewError("System clock set backwards. This is not allowed with temporary licenses.");
                    }
                    else if (DateTime.Compare(now, lastReadDate) <= 0)
                    {
                        return FSharpResult<Lifetime, string>.NewOk(Lifetime.NewTemporary(tempDeathDate));
                    }
                    else
                    {
                        return FSharpResult<Lifetime, string>.NewOk(Lifetime.NewTemporary(tempDeathDate));
                    }
                }

                // A LastReadDate read error is returned as is, in place of the Lifetime.
                return ResultModule.Bind(FuncConvert.FromFunc<DateTime, FSharpResult<Lifetime, string>>(verifyDateTime), readDate(data, TalteNixCell.LastReadDate));
            }

            var p1 = readCell(data, TalteNixCell.LifetimeA);
            var p2 = readCell(data, TalteNixCell.LifetimeB);

            switch (p1)
            {
                // Permanent needs LifetimeA to be 7921 and LifetimeB to be 7 together; any other
                // pair goes on to the temporary path, which reads TempDeathDate.
                case (ushort)7921 when (p2 == 7):
                    return FSharpResult<Lifetime, string>.NewOk(Lifetime.Permanent);
                default:
                    return ResultModule.Bind(FuncConvert.FromFunc<DateTime, FSharpResult<Lifetime, string>>(verifyLifetime), readDate(data, TalteNixCell.TempDeathDate));
            }
        }

        /// <summary>
        /// Returns a curried writer for one dongle. For SuperPro and KeyLok it writes straight to
        /// the device and leaves the in-memory buffer as it is. For any other case, Debug included,
        /// it writes only into the buffer through writeCellAt. Either way the cell is mapped with
        /// getMap first.
        /// </summary>
        internal static FSharpFunc<TalteNixCell, FSharpFunc<ushort, FSharpResult<Unit, string>>> writeCellRawFn(DongleData data)
        {
            FSharpResult<Unit, string> writeToBuffer(TalteNixCell c, ushort v)
            {
                writeCellAt(data, getMap(data, c), v);
                return FSharpResult<Unit, string>.NewOk(null);
            }

            FSharpResult<Unit, string> writeToKeyLok(TalteNixCell c2, ushort v2)
            {
                var keyWriteValue = getMap(data, c2);

                var value = v2;

                // The KeyLok native call takes the mapped index and value; its return value is not
                // checked, so this writer always reports Ok.
                KeyLokFortressNative.KFUNC(6, keyWriteValue, value, 0);

                return FSharpResult<Unit, string>.NewOk(null);
            }

            switch (data.lt)
            {
                case DongleBlock.SuperPro s:
                    // The SuperPro handle is captured once, when the writer is built, and every
                    // later write uses it.
                    var h = s._handle;

                    // The mapped index is narrowed to ushort to match the writeCellRaw signature.
                    return FuncConvert.FromFunc<TalteNixCell, ushort, FSharpResult<Unit, string>>((TalteNixCell c3, ushort v3) => Superpro.writeCellRaw((ushort)getMap(data, c3), v3, h));
                case DongleBlock.KeyLok _:
                    return FuncConvert.FromFunc<TalteNixCell, ushort, FSharpResult<Unit, string>>(writeToKeyLok);
                default:
                    return FuncConvert.FromFunc<TalteNixCell, ushort, FSharpResult<Unit, string>>(writeToBuffer);
            }
        }

        /// <summary>
        /// Updates the HardwareId cell on a dongle based on information from the system. Returns a FSharpResult.Ok if successful
        /// and FSharpResult.Error if the dongle does not allow sharing. If HardwareId has no value then
        /// update HardwareId with the hardware id of this machine.
        /// </summary>
        internal static FSharpResult<Unit, LicenseReadError> updateHardwareId(DongleSharingOptions sharingOptions, DongleData data)
        {
            // Compares the machine's hardware id with the HardwareId cell. A zero cell leads to qp
            // being called with the machine id. A matching cell needs no change. A different cell
            // is checked against the lu and lv sharing flags.
            var diskID = Native.DiskInfo.getHardwareId();

            var existingHardwareId = readCell(data, TalteNixCell.HardwareId);
            switch (existingHardwareId)
            {
                // A zero HardwareId cell is passed to qp together with the machine id, and no
                // sharing check is made.
                case (ushort)0:
                    return qp(data, diskID, null);
                default:
                    // When the ids already match the result is Ok and nothing is written.
                    if (existingHardwareId == diskID)
                    {
                        return FSharpResult<Unit, LicenseReadError>.NewOk(null);
                    }
                    else
                    {
                        FSharpResult<Unit, LicenseReadError> checkSharing(Unit _arg1)
                        {
                            // lv alone decides whether a dongle holding another machine's id is
                            // accepted; otherwise a DongleSharingAttempted error carries ls.
                            if (sharingOptions.lv)
                            {
                                return FSharpResult<Unit, LicenseReadError>.NewOk(null);
                            }
                            else
                            {
                                return FSharpResult<Unit, LicenseReadError>.NewError(LicenseReadError.NewDongleSharingAttempted(data.ls));
                            }
                        }

                        // When lu is true, qp runs first and an error from it stops the chain
                        // before checkSharing. So with lu true and lv false, qp still runs and
                        // then the sharing error is returned. When lu is false, only the sharing
                        // check applies.
                        return ResultModule.Bind(FuncConvert.FromFunc<Unit, FSharpResult<Unit, LicenseReadError>>(checkSharing), sharingOptions.lu ? qp(data, diskID, null) : FSharpResult<Unit, LicenseReadError>.NewOk(null));
                    }
            }
        }

        /// <summary>
        /// Puts the current UTC time into the LastReadDate cells of the buffer through writeDate.
        /// For SuperPro and KeyLok it also writes the date straight to the device. Debug blocks are
        /// only updated in memory. Only the SuperPro device write can return an error here; KeyLok
        /// always yields Ok.
        /// </summary>
        public static FSharpResult<Unit, string> writeLastReadDateRaw(DongleData data)
        {
            writeDate(data, TalteNixCell.LastReadDate, DateTime.UtcNow);

            switch (data.lt)
            {
                case DongleBlock.SuperPro sp:

                    var h = sp._handle;
                    // The time is read again here, so the buffer value and the value written to
                    // the device can differ by the time between the two reads.
                    var date = DateTime.UtcNow;
                    return Superpro.writeDateRaw(TalteNixCell.LastReadDate, date, h);
                case DongleBlock.KeyLok kl:

                    var datekl = DateTime.UtcNow;
                    KeyLokFortress.writeDateRaw(TalteNixCell.LastReadDate, datekl);
                    break;
            }

            return FSharpResult<Unit, string>.NewOk(null);
        }

        /// <summary>
        /// Reads the option cells that apply to the license type and returns the options that are enabled.
        /// </summary>
        internal static FSharpList<LicenseOptionType> readOptions(FSharpFunc<TalteNixCell, ushort> readCell, LicenseType licenseType)
        {
            // At most one option is ever returned: tag 0 can yield AllowCli, tag 2 can yield
            // PdfCreatorEnabled, and tag 1 yields none. readCell is passed in as a function so
            // that any cell reader can be supplied.
            switch (licenseType.Tag)
            {
                case 0:
                    // The option is enabled only when the cell holds exactly this value; any other
                    // value leaves the list empty.
                    if (readCell.Invoke(TalteNixCell.CLIAutomation) == 29843) { return FSharpList<LicenseOptionType>.Cons(LicenseOptionType.AllowCli, FSharpList<LicenseOptionType>.Empty); }
                    break;
                case 1:
                    break;
                case 2:
                    if (readCell.Invoke(TalteNixCell.PdfCreator) == 3798) { return FSharpList<LicenseOptionType>.Cons(LicenseOptionType.PdfCreatorEnabled, FSharpList<LicenseOptionType>.Empty); }
                    break;
            }
            return FSharpList<LicenseOptionType>.Empty;
        }

        /// <summary>
        /// Linear search of an F# list using generic structural equality. It is used to test
        /// whether readOptions returned a given option. An empty list returns false.
        /// </summary>
        internal static bool listContains<T>(T e, FSharpList<T> xs1)
        {
            while (true)
            {
                // The F# empty list is the node whose TailOrNull is null, so this check ends the
                // walk.
                if (xs1.TailOrNull == null)
                {
                    return false;
                }

                var xs = xs1.TailOrNull;
                var x = xs1.HeadOrDefault;
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(e, x))
                {
                    return true;
                }

                // Moving on to the tail inside a loop, not by recursion, keeps the stack flat for
                // long lists.
                xs1 = xs;
            }
        }

        /// <summary>
        /// Takes an initialized DongleData packet and reads the dongle to produce a TalteNix License object. This function DOES NOT
        /// verify the license against intellilock.
        /// </summary>
        public static FSharpResult<License, LicenseReadError> readLicense(DongleSharingOptions dongleSharingOptions, DongleData dongleData)
        {
            // Wraps readCell as an F# function so that readOptions can read cells from this
            // dongle's buffer.
            var readCellFn = FuncConvert.FromFunc<TalteNixCell, ushort>(cell => Dongle.readCell(dongleData, cell));

            // Builds the License from the buffer once every check has passed. It reads the
            // customer id, works out the seat counts from the license type tag and reads the
            // options.
            FSharpResult<License, string> createLicense(LicenseType licenseType, DateTime maintenance, Lifetime life)
            {
                var customerIdStringValue = Dongle.readCell(dongleData, TalteNixCell.CustomerIdString);

                // A zero CustomerIdString cell means no customer id; any other value is stored as
                // the id.
                var customer = customerIdStringValue == (ushort)0 ? Customer.NoId : Customer.NewId(customerIdStringValue);

                // Tag 1 takes the seat count from the FloatingLicenses cell, tag 2 uses 65535 and
                // tag 0 uses 1. For example, a tag 1 license whose cell holds 5 gets 5 seats.
                var floatingSeatCount = licenseType.Tag == 1
                    ? Dongle.readCell(dongleData, TalteNixCell.FloatingLicenses)
                    : licenseType.Tag == 2 ? (ushort)65535 : (ushort)1;

                var options = Dongle.readOptions(readCellFn, licenseType);

                // Pdf support is passed to the seats map as 65535 when the option is present and 0
                // when it is not.
                var pdfEnabled = listContains(LicenseOptionType.PdfCreatorEnabled, options) ? (ushort)65535 : (ushort)0;

                var seats = Licensing.createSeatsMap((ushort)0, (ushort)0, (ushort)0, (ushort)0, floatingSeatCount, pdfEnabled);

                var source = ProviderSource.NewDongle(dongleData.ls);

                var lic = new License(source, seats, licenseType, life, maintenance, customer, options);

                return FSharpResult<License, string>.NewOk(lic);
            }

            // The last-read date is written to the buffer and, for SuperPro and KeyLok, to the
            // device before the license is created. A failed write therefore means no license, and
            // a successful read always updates the date.
            FSharpResult<License, string> withLifetime(LicenseType licenseType, DateTime maintenance, Lifetime life)
            {
                return ResultModule.Bind(FuncConvert.FromFunc<Unit, FSharpResult<License, string>>(unit => createLicense(licenseType, maintenance, life)), writeLastReadDateRaw(dongleData));
            }

            FSharpResult<License, string> withMaintenance(LicenseType licenseType, DateTime maintenance)
            {
                return ResultModule.Bind(FuncConvert.FromFunc<Lifetime, FSharpResult<License, string>>(life => withLifetime(licenseType, maintenance, life)), getLifetime(dongleData));
            }

            FSharpResult<License, string> withProductVerified(LicenseType licenseType)
            {
                return ResultModule.Bind(FuncConvert.FromFunc<DateTime, FSharpResult<License, string>>(maintenance => withMaintenance(licenseType, maintenance)), getMaintenance(dongleData, licenseType));
            }

            FSharpResult<License, string> withLicenseType(LicenseType licenseType)
            {
                // The product check runs only when ls.lr has Tag 0; every other value skips it
                // with Ok.
                var productCheck = dongleData.ls.lr.Tag == 0
                    ? Superpro.verifyFixedLicenseProduct(dongleData)
                    : FSharpResult<Unit, string>.NewOk(null);
                return ResultModule.Bind(FuncConvert.FromFunc<Unit, FSharpResult<License, string>>(unit => withProductVerified(licenseType)), productCheck);
            }

            FSharpResult<License, string> withConstantsVerified(Unit _arg2)
            {
                return ResultModule.Bind(FuncConvert.FromFunc<LicenseType, FSharpResult<License, string>>(withLicenseType), getLicenseType(dongleData));
            }

            FSharpResult<License, string> withHardwareVersion(Unit _arg1)
            {
                return ResultModule.Bind(FuncConvert.FromFunc<Unit, FSharpResult<License, string>>(withConstantsVerified), verifyConstantKeyCodes(dongleData));
            }

            // The chain is written inside out and runs in this order: verifyHardwareVersion,
            // verifyConstantKeyCodes, getLicenseType, the product check, getMaintenance,
            // getLifetime, writeLastReadDateRaw and createLicense. The first error ends it.
            var verifyConstantsAndHardware = ResultModule.Bind(FuncConvert.FromFunc<Unit, FSharpResult<License, string>>(withHardwareVersion), verifyHardwareVersion(dongleData));
            switch (verifyConstantsAndHardware.Tag)
            {
                case 0:
                    var license = verifyConstantsAndHardware.ResultValue;
                    // updateHardwareId runs only after a license was built. Its error replaces the
                    // license, but the last-read date written earlier stays written.
                    return ResultModule.Map(FuncConvert.FromFunc<Unit, License>(unit => license), updateHardwareId(dongleSharingOptions, dongleData)); // if everything goes okay then updateHardwareId and return the license.
                default:
                    var err = verifyConstantsAndHardware.ErrorValue;
                    // String errors from the chain are wrapped with ls into a DongleError, so
                    // callers can tell which dongle failed.
                    return FSharpResult<License, LicenseReadError>.NewError(LicenseReadError.NewDongleError(dongleData.ls, err));
            }
        }

        /// <summary>
        /// Sends the buffer to the device. KeyLok writes the whole buffer in one native block call,
        /// Debug does nothing, and SuperPro hands the block, handle and dirty flags to
        /// Superpro.flush.
        /// </summary>
        public static FSharpResult<Unit, string> flush(DongleData data)
        {
            switch (data.lt)
            {
                case DongleBlock.KeyLok kl:
                    var buffer = kl._block.buffer;
                    // The length comes from the buffer itself, so the whole array is written
                    // starting at offset 0. The native return value is not checked.
                    KeyLokFortressNative.KBLOCK(85u, 0u, (uint)ArrayModule.Length<ushort>(buffer), buffer);

                    return FSharpResult<Unit, string>.NewOk(null);
                case DongleBlock.Debug _:
                    return FSharpResult<Unit, string>.NewOk(null);
                default:
                    // The default case assumes SuperPro; the cast throws InvalidCastException for
                    // any other DongleBlock case.
                    var sp = (DongleBlock.SuperPro)data.lt;
                    return Superpro.flush(sp._block, sp._handle, sp._dirtyBlock);
            }
        }

        /// <summary>
        /// Sets raw cell 54 of a SuperPro block from the month one month before now. The index
        /// bypasses getMap, and other block kinds are left unchanged.
        /// </summary>
        public static void superproWriteEnterpriseLastRead(DongleData data)
        {
            switch (data.lt)
            {
                case DongleBlock.SuperPro sp:
                    var dirtyBlock = sp._dirtyBlock;
                    var block = sp._block;
                    dirtyBlock[54] = true;
                    // The "Myy" format gives the month without a leading zero followed by the
                    // two-digit year, parsed as a number, so months 1 to 9 give three digits and
                    // 10 to 12 give four. The largest value, 1299, fits in a ushort.
                    block.buffer[54] = Convert.ToUInt16(DateTime.UtcNow.AddMonths(-1).ToString("Myy"));
                    break;
            }
        }

        /// <summary>
        /// Writes a fixed value into raw cell 42 of a SuperPro block and marks it dirty; other
        /// block kinds are left unchanged.
        /// </summary>
        public static void superproWriteFixedBitmask(DongleData data)
        {
            switch (data.lt)
            {
                case DongleBlock.SuperPro sp:
                    var dirtyBlock = sp._dirtyBlock;
                    var block = sp._block;
                    dirtyBlock[42] = true;
                    block.buffer[42] = 63;
                    break;
            }
        }

        /// <summary>
        /// Writes a fixed value into raw cell 49 of a SuperPro block and marks it dirty; other
        /// block kinds are left unchanged.
        /// </summary>
        public static void superproWriteFloatingConstant(DongleData data)
        {
            switch (data.lt)
            {
                case DongleBlock.SuperPro sp:
                    var dirtyBlock = sp._dirtyBlock;
                    var block = sp._block;
                    dirtyBlock[49] = true;
                    block.buffer[49] = 33821;
                    break;
            }
        }

        /// <summary>
        /// Zeros out a dongle block (raw cell values).
        /// </summary>
        public static DongleData zeroOutBlock(DongleData dongle)
        {
            // Builds the new state in memory only and does not touch the device. For SuperPro, the
            // dirty flags make a later flush write the fresh block over the active cells.
            var block = new Block();

            var dongleInfo = dongle.ls;

            DongleBlock newDongle;
            switch (dongle.lt)
            {
                case DongleBlock.SuperPro superPro:

                    var handle = superPro._handle;
                    // The dirty array is new and has 64 entries, so any flags that were pending on
                    // the old block are dropped.
                    var dirtyBlock = ArrayModule.ZeroCreate<bool>(64);
                    var activeCells = Superpro.activeCells;
                    if (activeCells == null) { throw new ArgumentNullException("array"); }

                    for (var i = 0; i < activeCells.Length; i++)
                    {
                        var activeCell = activeCells[i];
                        // Only the cells listed in Superpro.activeCells are flagged, so flush
                        // leaves every other cell on the device as it is.
                        dirtyBlock[activeCell] = true;
                    }

                    newDongle = DongleBlock.NewSuperPro(block, handle, dirtyBlock);
                    break;
                case DongleBlock.Debug debug:

                    var emulation = debug._emulation;
                    var block2 = new Block();
                    // Debug keeps its emulation, so getMap picks the same layout for the new
                    // block.
                    newDongle = DongleBlock.NewDebug(block2, emulation);
                    break;
                default:
                    // Any case other than SuperPro and Debug becomes a KeyLok block.
                    newDongle = DongleBlock.NewKeyLok(block);
                    break;
            }
            // The same ls is reused, so the new DongleData still refers to the same dongle.
            var dongle1 = new DongleData(dongleInfo, newDongle);

            return dongle1;
        }

        /// <summary>
        /// Returns a ZeroCellFn closure that captures the handle and s.
        /// </summary>
        internal static FSharpFunc<T, FSharpResult<Unit, string>> zeroCellFn<T>(Handle h, int s)
        {
            return new ZeroCellFn<T>(h, s);
        }

        /// <summary>
        /// Returns a ZeroCellFolder closure over the handle; zeroOutRaw folds it over the active
        /// cells.
        /// </summary>
        internal static FSharpFunc<FSharpResult<T, string>, FSharpFunc<int, FSharpResult<Unit, string>>> zeroCellFolder<T>(Handle h)
        {
            return new ZeroCellFolder<T>(h);
        }

        /// <summary>
        /// Zeros out a dongle block (raw cell values) on the dongle itself.
        /// </summary>
        public static FSharpResult<DongleData, string> zeroOutRaw(DongleData dongle)
        {
            // Unlike zeroOutBlock, this writes to the device at once. KeyLok gets the fresh block
            // through a native block write, SuperPro cells are zeroed through the handle, and
            // Debug only gets a fresh in-memory block.
            var block = new Block();

            switch (dongle.lt)
            {
                case DongleBlock.KeyLok _:
                    // The native return value is not checked, so the KeyLok case always returns
                    // Ok.
                    KeyLokFortressNative.KBLOCK(85u, 0u, (uint)ArrayModule.Length<ushort>(block.buffer), block.buffer);
                    return FSharpResult<DongleData, string>.NewOk(new DongleData(dongle.ls, DongleBlock.NewKeyLok(block)));
                case DongleBlock.Debug debug:
                    var emulation = debug._emulation;
                    return FSharpResult<DongleData, string>.NewOk(new DongleData(dongle.ls, DongleBlock.NewDebug(new Block(), emulation)));
                default:
                    var superPro = (DongleBlock.SuperPro)dongle.lt;
                    var handle = superPro._handle;
                    var dirtyBlock = superPro._dirtyBlock;
                    // Folds over Superpro.activeCells, starting from Ok and passing along the
                    // result from each cell.
                    var initResult = ArrayModule.Fold(zeroCellFolder<Unit>(handle), FSharpResult<Unit, string>.NewOk(null), Superpro.activeCells);

                    // On error the dirty flags are left as they were and no new DongleData is
                    // built.
                    if (initResult.IsError)
                    {
                        return FSharpResult<DongleData, string>.NewError(initResult.ErrorValue);
                    }

                    // The existing _dirtyBlock array is cleared in place, so the DongleData passed
                    // in also sees cleared flags. The device has just been written, so nothing is
                    // pending.
                    ArrayModule.IterateIndexed(FuncConvert.FromAction<int, bool>((i, _arg1) => dirtyBlock[i] = false), dirtyBlock);

                    return FSharpResult<DongleData, string>.NewOk(new DongleData(dongle.ls, DongleBlock.NewSuperPro(block, handle, dirtyBlock)));
            }
        }

        /// <summary>
        /// Initializes each dongle index in turn and passes the result, Ok or Error, to fn together
        /// with the running state. Callers pick what to do with each dongle through fn and the
        /// starting state.
        /// </summary>
        public static TState foldOverDongles<TState>(FSharpChoice<DongleType, Tuple<Block, DongleType>> dongleType, FSharpFunc<TState, FSharpFunc<FSharpResult<DongleData, LicenseReadError>, TState>> fn, TState state)
        {
            TState elemValue(TState acc, int index, FSharpFunc<TState, TState> k)
            {
                // initialize is called with the index and the same dongleType choice for every
                // index.
                var initResult = initialize(index, dongleType);

                if (Result.isError(initResult))
                {
                    // After an initialization error the state from fn is returned without calling
                    // the continuation k, unlike the Ok path below.
                    return FSharpFunc<TState, FSharpResult<DongleData, LicenseReadError>>.InvokeFast<TState>(fn, acc, initResult);
                }

                return k.Invoke(FSharpFunc<TState, FSharpResult<DongleData, LicenseReadError>>.InvokeFast<TState>(fn, acc, initResult));
            }

            // The indices are 1 to 12 inclusive, so at most twelve dongles are visited.
            return List.foldk(FuncConvert.FromFunc<TState, int, FSharpFunc<TState, TState>, TState>(elemValue), state, SeqModule.ToList(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(1, 1, 12))));
        }

        /// <summary>
        /// Runs fn on the first initialized dongle whose lq equals serial and returns fn's result.
        /// If no dongle matches, a NoProviderFound error naming the serial is returned.
        /// </summary>
        public static FSharpResult<DongleData, LicenseReadError> applyToDongleBySerial(FSharpChoice<DongleType, Tuple<Block, DongleType>> dongleType, FSharpFunc<DongleData, FSharpResult<DongleData, LicenseReadError>> fn, ushort serial)
        {
            FSharpOption<FSharpResult<DongleData, LicenseReadError>> findSerial(FSharpOption<FSharpResult<DongleData, LicenseReadError>> found, FSharpResult<DongleData, LicenseReadError> data)
            {
                // Once a match is found it is kept, and initialization errors are passed over, so
                // fn runs at most once even if two dongles share the serial.
                if (found == null && data.IsOk)
                {
                    var dongle = data.ResultValue;

                    return dongle.ls.lq == serial ? FSharpOption<FSharpResult<DongleData, LicenseReadError>>.Some(fn.Invoke(dongle)) : null;
                }

                return found;
            }

            var findSerialFn = FuncConvert.FromFunc<FSharpOption<FSharpResult<DongleData, LicenseReadError>>, FSharpResult<DongleData, LicenseReadError>, FSharpOption<FSharpResult<DongleData, LicenseReadError>>>(findSerial);

            // The fold starts from null, which is None, and stays None until a dongle matches.
            var dongleReady = foldOverDongles(dongleType, findSerialFn, null);

            var noDonglesFound = FSharpResult<DongleData, LicenseReadError>.NewError(LicenseReadError.NewNoProviderFound(PrintfModule.PrintFormatToStringThen<FSharpFunc<ushort, string>>(new PrintfFormat<FSharpFunc<ushort, string>, Unit, string, string, ushort>("Dongle with the specified serial number %u was not found")).Invoke(serial)));

            // null means no dongle matched, so the serial is reported as not found.
            return null == dongleReady ? noDonglesFound : dongleReady.Value;
        }

        /// <summary>
        /// Lets callers pass a .NET Func delegate; FuncAdapter holds it as the F# function that
        /// applyToDongleBySerial expects.
        /// </summary>
        public static FSharpResult<DongleData, LicenseReadError> applyFuncToDongleBySerial(FSharpChoice<DongleType, Tuple<Block, DongleType>> dongleType, Func<DongleData, FSharpResult<DongleData, LicenseReadError>> fn, ushort serial)
        {
            return applyToDongleBySerial(dongleType, new FuncAdapter(fn), serial);
        }

        /// <summary>
        /// Structural equality for DongleReadResult. Tags are compared first, then each item in
        /// order using comp; the second item is compared only when the first is equal.
        /// </summary>
        internal static bool dongleReadResultEquals(DongleReadResult @this, DongleReadResult that, System.Collections.IEqualityComparer comp)
        {
            if (@this.Tag != that.Tag)
            {
                return false;
            }

            switch (@this)
            {
                case DongleReadResult.DongleReadFailed readFailed:
                    var otherFailed = (DongleReadResult.DongleReadFailed)that;
                    if (readFailed.item1.Equals(otherFailed.item1, comp))
                    {
                        return readFailed.item2.Equals(otherFailed.item2, comp);
                    }
                    return false;
                case DongleReadResult.DongleReadSuccessful readSuccessful:
                    var otherSuccessful = (DongleReadResult.DongleReadSuccessful)that;
                    if (readSuccessful.item1.Equals(otherSuccessful.item1, comp))
                    {
                        return readSuccessful.item2.Equals(otherSuccessful.item2, comp);
                    }
                    return false;
                default:
                    var initFailed = (DongleReadResult.DongleInitFailed)@this;
                    var otherInitFailed = (DongleReadResult.DongleInitFailed)that;
                    return initFailed.item.Equals(otherInitFailed.item, comp);
            }
        }

        /// <summary>
        /// Outcome of reading one dongle. InitFailed holds only an error, ReadFailed holds the
        /// initialized DongleData and the read error, and ReadSuccessful holds the DongleData and
        /// the License.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class DongleReadResult : IEquatable<DongleReadResult>, System.Collections.IStructuralEquatable
        {
            /// <summary>
            /// The internal constructor keeps any new subclasses inside this assembly, so the three
            /// nested cases are the ones defined here.
            /// </summary>
            internal DongleReadResult()
            {
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static DongleReadResult NewDongleInitFailed(LicenseReadError item)
            {
                return new DongleReadResult.DongleInitFailed(item);
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static DongleReadResult NewDongleReadFailed(DongleData item1, LicenseReadError item2)
            {
                return new DongleReadResult.DongleReadFailed(item1, item2);
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static DongleReadResult NewDongleReadSuccessful(DongleData item1, License item2)
            {
                return new DongleReadResult.DongleReadSuccessful(item1, item2);
            }

            public bool IsDongleInitFailed => this is DongleReadResult.DongleInitFailed;

            public bool IsDongleReadFailed => this is DongleReadResult.DongleReadFailed;

            public bool IsDongleReadSuccessful => this is DongleReadResult.DongleReadSuccessful;

            /// <summary>
            /// Tags are numbered InitFailed 0, ReadFailed 1 and ReadSuccessful 2.
            /// dongleReadResultEquals and Equals compare them before any cast.
            /// </summary>
            public int Tag => this is DongleReadResult.DongleReadSuccessful ? 2 : this is DongleReadResult.DongleReadFailed ? 1 : 0;

            public override string ToString()
            {
                // Formats with %+A, so the output shows the case name and its fields.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DongleReadResult, string>>(new PrintfFormat<FSharpFunc<DongleReadResult, string>, Unit, string, string, DongleReadResult>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Starts from the case tag, then mixes in item2 and after it item1 using num =
            /// -1640531527 + (hash + (num &lt;&lt; 6) + (num &gt;&gt; 2)). Both items take part,
            /// and the tag seed keeps different cases apart.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num;
                    switch (this)
                    {
                        case DongleReadResult.DongleReadFailed readFailed:
                            num = 1;
                            num = (-1640531527 + (readFailed.item2.GetHashCode(comp) + ((num << 6) + (num >> 2))));
                            num = (-1640531527 + (readFailed.item1.GetHashCode(comp) + ((num << 6) + (num >> 2))));
                            return num;
                        case DongleReadResult.DongleReadSuccessful readSuccessful:
                            num = 2;
                            num = (-1640531527 + (readSuccessful.item2.GetHashCode(comp) + ((num << 6) + (num >> 2))));
                            num = (-1640531527 + (readSuccessful.item1.GetHashCode(comp) + ((num << 6) + (num >> 2))));
                            return num;
                        default:
                            var initFailed = (DongleReadResult.DongleInitFailed)this;
                            num = 0;
                            // With the seed 0, (0 << 6) + (0 >> 2) is 0, so an InitFailed hash is
                            // just -1640531527 plus the item's hash.
                            num = (-1640531527 + (initFailed.item.GetHashCode(comp) + ((num << 6) + (num >> 2))));
                            return num;
                    }
                }
                return 0;
            }

            public sealed override int GetHashCode()
            {
                // Uses the F# generic equality comparer, so the hash matches the structural Equals
                // below.
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Non-generic structural equality. Anything that is not a DongleReadResult is unequal,
            /// and the comparison with comp goes through dongleReadResultEquals.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    var dongleReadResult = obj as DongleReadResult;
                    return dongleReadResult != null && Dongle.dongleReadResultEquals(this, dongleReadResult, comp);
                }
                return obj == null;
            }

            /// <summary>
            /// Same comparison as dongleReadResultEquals, except that the items use their own
            /// Equals and not a comparer.
            /// </summary>
            public bool Equals(DongleReadResult obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (this.Tag == obj.Tag)
                        {
                            switch (this)
                            {
                                case DongleReadResult.DongleReadFailed readFailed:
                                    var otherFailed = (DongleReadResult.DongleReadFailed)obj;
                                    if (readFailed.item1.Equals(otherFailed.item1))
                                    {
                                        return readFailed.item2.Equals(otherFailed.item2);
                                    }
                                    return false;
                                case DongleReadResult.DongleReadSuccessful readSuccessful:
                                    var otherSuccessful = (DongleReadResult.DongleReadSuccessful)obj;
                                    if (readSuccessful.item1.Equals(otherSuccessful.item1))
                                    {
                                        return readSuccessful.item2.Equals(otherSuccessful.item2);
                                    }
                                    return false;
                                default:
                                    var initFailed = (DongleReadResult.DongleInitFailed)this;
                                    var otherInitFailed = (DongleReadResult.DongleInitFailed)obj;
                                    return initFailed.item.Equals(otherInitFailed.item);
                            }
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            /// <summary>
            /// Goes through the typed Equals, so object and typed equality agree.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                DongleReadResult dongleReadResult = obj as DongleReadResult;
                return dongleReadResult != null && this.Equals(dongleReadResult);
            }

            [Serializable]
            public class DongleInitFailed : DongleReadResult
            {
                /// <summary>
                /// Error from initialization; no DongleData exists for this case.
                /// </summary>
                internal readonly LicenseReadError item;

                internal DongleInitFailed(LicenseReadError item)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public LicenseReadError Item
                {
                    get
                    {
                        return this.item;
                    }
                }
            }

            [Serializable]
            public class DongleReadFailed : DongleReadResult
            {
                /// <summary>
                /// The initialized dongle, kept so that callers can still act on it after the
                /// license read failed.
                /// </summary>
                internal readonly DongleData item1;

                /// <summary>
                /// Error returned by readLicense for this dongle.
                /// </summary>
                internal readonly LicenseReadError item2;

                internal DongleReadFailed(DongleData item1, LicenseReadError item2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public DongleData Item1
                {
                    get
                    {
                        return this.item1;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                public LicenseReadError Item2
                {
                    get
                    {
                        return this.item2;
                    }
                }
            }

            [Serializable]
            public class DongleReadSuccessful : DongleReadResult
            {
                /// <summary>
                /// The dongle the license was read from.
                /// </summary>
                internal readonly DongleData item1;

                /// <summary>
                /// License built by readLicense.
                /// </summary>
                internal readonly License item2;

                internal DongleReadSuccessful(DongleData item1, License item2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                public DongleData Item1
                {
                    get
                    {
                        return this.item1;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
                public License Item2
                {
                    get
                    {
                        return this.item2;
                    }
                }
            }
        }

        /// <summary>
        /// ReadFailed still yields Ok with its DongleData, because the dongle was initialized; only
        /// InitFailed becomes an Error.
        /// </summary>
        public static FSharpResult<DongleData, LicenseReadError> dongleReadToDongleDataOrError(DongleReadResult dongleReadResult)
        {
            FSharpResult<DongleData, LicenseReadError> result;

            switch (dongleReadResult)
            {
                case DongleReadResult.DongleReadFailed readFailed:
                    var dongledata = readFailed.item1;
                    result = FSharpResult<DongleData, LicenseReadError>.NewOk(dongledata);
                    break;

                case DongleReadResult.DongleReadSuccessful readSuccessful:
                    var successdongledata = readSuccessful.item1;
                    result = FSharpResult<DongleData, LicenseReadError>.NewOk(successdongledata);
                    break;

                default:
                    var initFailed = (DongleReadResult.DongleInitFailed)dongleReadResult;
                    var inititem = initFailed.item;
                    result = FSharpResult<DongleData, LicenseReadError>.NewError(inititem);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Only ReadSuccessful yields Ok. ReadFailed gives its read error and InitFailed gives its
        /// initialization error.
        /// </summary>
        public static FSharpResult<License, LicenseReadError> dongleReadToLicenseOrError(DongleReadResult dongleReadResult)
        {
            FSharpResult<License, LicenseReadError> result;

            switch (dongleReadResult)
            {
                case DongleReadResult.DongleReadFailed readFailed:
                    var err = readFailed.item2;
                    result = FSharpResult<License, LicenseReadError>.NewError(err);
                    break;

                case DongleReadResult.DongleReadSuccessful readSuccessful:
                    var lic = readSuccessful.item2;
                    result = FSharpResult<License, LicenseReadError>.NewOk(lic);
                    break;

                default:
                    var initFailed = (DongleReadResult.DongleInitFailed)dongleReadResult;
                    var inititem = initFailed.item;
                    result = FSharpResult<License, LicenseReadError>.NewError(inititem);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns all donlges of a certain type, regardless of product
        /// </summary>
        public static IEnumerable<DongleReadResult> readAllDonglesOfType(FSharpChoice<DongleType, Tuple<Block, DongleType>> dongleType, DongleSharingOptions dongleSharingOptions)
        {
            // readLicense is run on every dongle that initializes, regardless of product, so each
            // successful read also writes the last-read date and may update the hardware id.
            FSharpResult<License, LicenseReadError> readDongleLicense(DongleData dd) => readLicense(dongleSharingOptions, dd);

            FSharpList<DongleReadResult> addReadResult(FSharpList<DongleReadResult> licenses, FSharpResult<DongleData, LicenseReadError> initData)
            {
                // Bind skips readLicense when initialization failed and keeps that error.
                var dongleLicense = ResultModule.Bind(FuncConvert.FromFunc<DongleData, FSharpResult<License, LicenseReadError>>(readDongleLicense), initData);

                if (initData.IsOk)
                {
                    if (dongleLicense.IsOk)
                    {
                        // Each result is placed at the front, so the list comes out in reverse
                        // index order, last initialized dongle first.
                        return FSharpList<DongleReadResult>.Cons(DongleReadResult.NewDongleReadSuccessful(initData.ResultValue, dongleLicense.ResultValue), licenses);
                    }

                    return FSharpList<DongleReadResult>.Cons(DongleReadResult.NewDongleReadFailed(initData.ResultValue, dongleLicense.ErrorValue), licenses);
                }

                var err = initData.ErrorValue;

                return FSharpList<DongleReadResult>.Cons(DongleReadResult.NewDongleInitFailed(err), licenses);
            }

            return foldOverDongles(dongleType, FuncConvert.FromFunc<FSharpList<DongleReadResult>, FSharpResult<DongleData, LicenseReadError>, FSharpList<DongleReadResult>>(addReadResult), FSharpList<DongleReadResult>.Empty);
        }

        /// <summary>
        /// Returns a Seq of dongle reads, without checking the products
        /// </summary>
        public static IEnumerable<FSharpResult<DongleData, LicenseReadError>> getAllDonglesOfType(DongleSharingOptions sharingOptions, DongleType dongleType)
        {
            // readAllDonglesOfType is evaluated before the mapping, so every dongle is read, with
            // its writes, when this is called; only the mapping to DongleData is lazy. A dongle
            // whose license read failed is still returned as Ok.
            return SeqModule.Map(FuncConvert.FromFunc<DongleReadResult, FSharpResult<DongleData, LicenseReadError>>(dongleReadToDongleDataOrError), readAllDonglesOfType(FSharpChoice<DongleType, Tuple<Block, DongleType>>.NewChoice1Of2(dongleType), sharingOptions));
        }

        public static IEnumerable<FSharpResult<License, LicenseReadError>> getAllDongleLicensesOfType(DongleSharingOptions sharingOptions, DongleType dongleType)
        {
            // Every dongle is read when this is called, as in getAllDonglesOfType; the sequence
            // keeps only the License or error from each read.
            return SeqModule.Map(FuncConvert.FromFunc<DongleReadResult, FSharpResult<License, LicenseReadError>>(dongleReadToLicenseOrError), readAllDonglesOfType(FSharpChoice<DongleType, Tuple<Block, DongleType>>.NewChoice1Of2(dongleType), sharingOptions));
        }

        /// <summary>
        /// Returns a check that passes the serial through when the dongle is permanent and
        /// otherwise returns an error paired with that serial.
        /// </summary>
        internal static FSharpFunc<T, FSharpResult<T, Tuple<T, string>>> verifyDongleIsPermanent<T>(DongleData dongle)
        {
            FSharpResult<T, Tuple<T, string>> verifyPermanent(T serialNum)
            {
                // Only LifetimeA is compared here, whereas getLifetime's Permanent case also needs
                // LifetimeB.
                switch (Dongle.readCell(dongle, TalteNixCell.LifetimeA))
                {
                    case (ushort)7921:
                        return FSharpResult<T, Tuple<T, string>>.NewOk(serialNum);
                    default:
                        return FSharpResult<T, Tuple<T, string>>.NewError(new Tuple<T, string>(serialNum, "Maintenance update cannot be applied to temporary dongles"));
                }
            }

            return FuncConvert.FromFunc<T, FSharpResult<T, Tuple<T, string>>>(verifyPermanent);
        }

        /// <summary>
        /// maintenance is the new date and date is the dongle's current one. The new date is
        /// written only if it is strictly later; otherwise an error tells the user the update is
        /// already applied.
        /// </summary>
        internal static FSharpFunc<T, FSharpResult<T, Tuple<T, string>>> updateMaintenance<T>(DateTime maintenance, DateTime date, DongleData dongle)
        {
            FSharpResult<T, Tuple<T, string>> updateMain(T serialNum)
            {
                // If the current date equals the new date, date >= maintenance holds and the
                // update is refused, so applying the same file twice fails the second time.
                if (date >= maintenance) { return FSharpResult<T, Tuple<T, string>>.NewError(new Tuple<T, string>(serialNum, PrintfModule.PrintFormatToStringThen<FSharpFunc<ushort, string>>(new PrintfFormat<FSharpFunc<ushort, string>, Unit, string, string, ushort>("Maintenance date from TalteNix update file is older than the maintenance date in dongle %u.\nThis update has already been applied, and is no longer needed. You can delete the TalteNix license update file.")).Invoke(dongle.ls.lq))); }

                switch (dongle.lt)
                {
                    case DongleBlock.KeyLok _:
                        // KeyLok writes straight to the device without checking a result, and the
                        // in-memory buffer is not updated.
                        KeyLokFortress.writeDateRaw(TalteNixCell.MaintenanceDate, maintenance);
                        return FSharpResult<T, Tuple<T, string>>.NewOk(serialNum);
                    case DongleBlock.Debug _:
                        // Debug has no device, so only the buffer is updated.
                        writeDate(dongle, TalteNixCell.MaintenanceDate, maintenance);
                        return FSharpResult<T, Tuple<T, string>>.NewOk(serialNum);
                    default:
                        var superPro = (DongleBlock.SuperPro)dongle.lt;
                        var handle = superPro._handle;
                        // SuperPro writes to the device through the handle, and its error string
                        // is returned paired with the serial.
                        var result = Superpro.writeDateRaw(TalteNixCell.MaintenanceDate, maintenance, handle);
                        if (result.IsOk)
                        {
                            return FSharpResult<T, Tuple<T, string>>.NewOk(serialNum);
                        }

                        var err = result.ErrorValue;

                        // A null error string is replaced with an empty string, so the tuple
                        // always carries a string.
                        var err0 = string.Equals(err, null) ? "" : err;

                        return FSharpResult<T, Tuple<T, string>>.NewError(new Tuple<T, string>(serialNum, err0));
                }
            }

            return FuncConvert.FromFunc<T, FSharpResult<T, Tuple<T, string>>>(updateMain);
        }

        /// <summary>
        /// Apply date update to whichever of the serial numbers provided is in serial.
        /// </summary>
        public static FSharpList<FSharpResult<ushort, Tuple<ushort, string>>> applyMaintenance(FSharpChoice<DongleType, Tuple<Block, DongleType>> dongleType, DateTime maintenance, IEnumerable<ushort> serials)
        {
            // Applies the new maintenance date to each initialized dongle whose serial is in
            // serials. For each one it reads the current date, checks that the dongle is permanent
            // and then writes the new date. Each outcome is placed at the front of verified.
            FSharpList<FSharpResult<ushort, Tuple<ushort, string>>> applyToDongle(FSharpList<FSharpResult<ushort, Tuple<ushort, string>>> verified, FSharpResult<DongleData, LicenseReadError> initData)
            {
                if (initData.IsOk)
                {
                    var dongle = initData.ResultValue;

                    // serials is searched again for every dongle, and a lazy sequence is
                    // enumerated each time.
                    var serial = SeqModule.TryFind(FuncConvert.FromFunc<ushort, bool>(s => s == dongle.ls.lq), serials);

                    // Dongles whose serial was not requested add nothing to the result.
                    if (serial == null) { return verified; }

                    var sn = serial.Value;

                    FSharpResult<ushort, Tuple<ushort, string>> outcome;
                    var result = Dongle.readDate(dongle, TalteNixCell.MaintenanceDate);
                    if (result.IsOk)
                    {
                        var currentMaintenance = result.ResultValue;

                        var checkedSerial = verifyDongleIsPermanent<ushort>(dongle).Invoke(sn);

                        // updateMaintenance runs only if the permanence check passed; otherwise
                        // that error is kept.
                        outcome = ResultModule.Bind(updateMaintenance<ushort>(maintenance, currentMaintenance, dongle), checkedSerial);
                    }
                    else // the date cell could not be read by the dongle at this serial.
                    {
                        var errorMessage = result.ErrorValue;

                        var err = string.Equals(errorMessage, null) ? "" : errorMessage;

                        outcome = FSharpResult<ushort, Tuple<ushort, string>>.NewError(new Tuple<ushort, string>(sn, err));
                    }

                    return FSharpList<FSharpResult<ushort, Tuple<ushort, string>>>.Cons(outcome, verified); // prepend the outcome to the result
                }

                // Only DongleError initialization failures are reported, using the serial from the
                // error's item1. Any other initialization error is dropped.
                if (initData.ErrorValue is LicenseReadError.DongleError dongleError)
                {
                    var message = dongleError.item2;
                    var di = dongleError.item1;
                    var result0 = FSharpResult<ushort, Tuple<ushort, string>>.NewError(new Tuple<ushort, string>(di.lq, message));
                    return FSharpList<FSharpResult<ushort, Tuple<ushort, string>>>.Cons(result0, verified);
                }
                return verified;
            }

            var verifiedResults = foldOverDongles(dongleType, FuncConvert.FromFunc<FSharpList<FSharpResult<ushort, Tuple<ushort, string>>>, FSharpResult<DongleData, LicenseReadError>, FSharpList<FSharpResult<ushort, Tuple<ushort, string>>>>(applyToDongle), FSharpList<FSharpResult<ushort, Tuple<ushort, string>>>.Empty);

            // Adds a "Dongle not found" error for each requested serial that has no result, Ok or
            // Error, in verifiedResults.
            FSharpList<FSharpResult<ushort, Tuple<ushort, string>>> addMissing(FSharpList<FSharpResult<ushort, Tuple<ushort, string>>> missing, ushort sn)
            {
                bool isSerial(FSharpResult<ushort, Tuple<ushort, string>> result)
                {
                    ushort resultSerial;
                    if (result.IsOk)
                    {
                        resultSerial = result.ResultValue;
                    }
                    else
                    {
                        resultSerial = result.ErrorValue.Item1;
                    }

                    return resultSerial == sn;
                }

                // A serial counts as handled if any result carries it, whether that result is
                // success or failure.
                if (null == ListModule.TryFind(FuncConvert.FromFunc<FSharpResult<ushort, Tuple<ushort, string>>, bool>(isSerial), verifiedResults))
                {
                    return FSharpList<FSharpResult<ushort, Tuple<ushort, string>>>.Cons(FSharpResult<ushort, Tuple<ushort, string>>.NewError(new Tuple<ushort, string>(sn, "Dongle not found")), missing);
                }
                else
                {
                    return missing;
                }
            }

            // Serials are folded by placing each in front, so missing entries come out in reverse
            // request order, and a repeated missing serial appears once for each time it was
            // requested.
            var missingResults = SeqModule.Fold(FuncConvert.FromFunc<FSharpList<FSharpResult<ushort, Tuple<ushort, string>>>, ushort, FSharpList<FSharpResult<ushort, Tuple<ushort, string>>>>(addMissing), FSharpList<FSharpResult<ushort, Tuple<ushort, string>>>.Empty, serials);

            // The missing-serial errors come first, followed by the results from the dongles.
            return ListModule.Append(missingResults, verifiedResults);
        }

        /// <summary>
        /// Returns an EncryptedDataWriter closure over the given ref cell.
        /// </summary>
        internal static FSharpFunc<DongleData, FSharpResult<DongleData, T>> encryptInitData<T>(FSharpRef<string> encryptedData)
        {
            return new EncryptedDataWriter<T>(encryptedData);
        }

        internal sealed partial class DongleErrorFn : FSharpFunc<string, LicenseReadError>
        {
            /// <summary>
            /// DongleData captured for this closure.
            /// </summary>
            public DongleData data;

            internal DongleErrorFn(DongleData data)
            {
                this.data = data;
            }
        }

        internal sealed partial class ZeroCellFn<T> : FSharpFunc<T, FSharpResult<Unit, string>>
        {
            /// <summary>
            /// Handle and integer captured from zeroCellFn.
            /// </summary>
            public Handle h;
            public int s;

            internal ZeroCellFn(Handle h, int s)
            {
                this.h = h;
                this.s = s;
            }
        }

        internal sealed partial class ZeroCellFolder<T> : OptimizedClosures.FSharpFunc<FSharpResult<T, string>, int, FSharpResult<Unit, string>>
        {
            /// <summary>
            /// SuperPro handle captured for the cell fold in zeroOutRaw.
            /// </summary>
            public Handle h;

            internal ZeroCellFolder(Handle h)
            {
                this.h = h;
            }
        }

        internal sealed partial class FuncAdapter : FSharpFunc<DongleData, FSharpResult<DongleData, LicenseReadError>>
        {
            /// <summary>
            /// Delegate given to applyFuncToDongleBySerial.
            /// </summary>
            public Func<DongleData, FSharpResult<DongleData, LicenseReadError>> fn;

            internal FuncAdapter(Func<DongleData, FSharpResult<DongleData, LicenseReadError>> fn)
            {
                this.fn = fn;
            }
        }

        internal sealed partial class EncryptedDataWriter<T> : FSharpFunc<DongleData, FSharpResult<DongleData, T>>
        {
            /// <summary>
            /// Ref cell captured from encryptInitData; it is shared with the caller, who still
            /// holds the same reference.
            /// </summary>
            public FSharpRef<string> encryptedData;

            internal EncryptedDataWriter(FSharpRef<string> encryptedData)
            {
                this.encryptedData = encryptedData;
            }
        }

        /// <summary>
        /// Predicate on ushort serials that is true only for values of 3000 or more; 2999 gives
        /// false and 3000 gives true.
        /// </summary>
        internal sealed class HighSerialFilter : FSharpFunc<ushort, bool>
        {
            /// <summary>
            /// Single shared instance; the filter has no state, so one instance does for every
            /// caller.
            /// </summary>
            internal static readonly HighSerialFilter Instance = new HighSerialFilter();

            internal HighSerialFilter()
            {
            }

            public override bool Invoke(ushort sn)
            {
                return sn >= 3000;
            }
        }
    }
}

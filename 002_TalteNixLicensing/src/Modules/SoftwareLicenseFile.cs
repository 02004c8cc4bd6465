using System;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using IntelliLockLicense = IntelliLock.Licensing.License;

namespace TalteNix.Licensing
{
  internal static partial class SoftwareLicenseInternal
  {
    /// <summary>
    /// GetValue returning null is the only error; an empty string comes back as Ok.
    /// </summary>
    internal static FSharpResult<string, string> readString(IntelliLockLicense lic, string key)
    {
      string value = lic.GetValue(key);
      if (value == null)
        return FSharpResult<string, string>.NewError(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Key %s not found in license file")).Invoke(key));
      return FSharpResult<string, string>.NewOk(value);
    }

    /// <summary>Temporary until the file's expiry date when it has one, else permanent.</summary>
    internal static Lifetime getLifetime(IntelliLockLicense lic)
    {
      return lic.ExpirationDate_Enabled ? Lifetime.NewTemporary(lic.ExpirationDate) : Lifetime.Permanent;
    }

    /// <summary>Each product's seats under the product's name; a NotLicensed lifetime has none.</summary>
    internal static FSharpList<Tuple<TalteNixProduct, ushort>> getLicenseSeats(Lifetime lifetime, IntelliLockLicense lic)
    {
      // Under lifetime tag 2 no seat key is read and every product gets 0; otherwise the key is
      // the product's ToString name.
      ushort seats(TalteNixProduct product) => lifetime.Tag == 2 ? (ushort) 0 : SoftwareLicenseInternal.readSeatCount(lic, product.ToString());
      return Licensing.createSeatsMap(seats(TalteNixProduct.EnterVolForArcGis), seats(TalteNixProduct.EnterVolTools), seats(TalteNixProduct.EnterVolGeology), seats(TalteNixProduct.EnterVolGeoStats), seats(TalteNixProduct.EarthVolumetricStudio), seats(TalteNixProduct.PdfCreator));
    }

    /// <summary>Each option whose key holds true.</summary>
    internal static FSharpList<LicenseOptionType> getOptions(IntelliLockLicense lic)
    {
      // Cons prepends, so with both flags set AllowCli comes first; with neither the list is
      // empty.
      FSharpList<LicenseOptionType> options = FSharpList<LicenseOptionType>.Empty;
      if (SoftwareLicenseInternal.readBoolValue(lic, "PdfCreatorEnabled"))
        options = FSharpList<LicenseOptionType>.Cons(LicenseOptionType.PdfCreatorEnabled, options);
      if (SoftwareLicenseInternal.readBoolValue(lic, "AllowCli"))
        options = FSharpList<LicenseOptionType>.Cons(LicenseOptionType.AllowCli, options);
      return options;
    }

    internal sealed partial class UShortReader
    {
      public override FSharpResult<ushort, string> Invoke(string key)
      {
        // Invariant culture, so a value parses the same on every machine; a sign is accepted, but
        // anything below 0 or above 65535, such as "70000", does not parse.
        return SoftwareLicenseInternal.readGeneric(this.lic, FuncConvert.FromFunc<string, FSharpOption<ushort>>(s => ushort.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out ushort v) ? FSharpOption<ushort>.Some(v) : null), key);
      }
    }

    internal sealed partial class IntReader
    {
      public override FSharpResult<int, string> Invoke(string key)
      {
        return SoftwareLicenseInternal.readGeneric(this.lic, FuncConvert.FromFunc<string, FSharpOption<int>>(s => int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? FSharpOption<int>.Some(v) : null), key);
      }
    }

    internal sealed partial class BoolReader
    {
      public override FSharpResult<bool, string> Invoke(string key)
      {
        // bool.TryParse ignores case and surrounding white space: "TRUE" parses, "1" and "yes"
        // don't.
        return SoftwareLicenseInternal.readGeneric(this.lic, FuncConvert.FromFunc<string, FSharpOption<bool>>(s => bool.TryParse(s, out bool v) ? FSharpOption<bool>.Some(v) : null), key);
      }
    }
  }
}

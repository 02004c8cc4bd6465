using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace TalteNix.Licensing
{
  internal static partial class LicenseMergingInternal
  {
    /// <summary>
    /// The earlier of two dates, where a date not yet past counts before one already past, so a
    /// merge does not keep a lapsed date while another licence still runs.
    /// </summary>
    internal static DateTime getEarliestDateFromNow(DateTime first, DateTime second)
    {
      DateTime now = DateTime.UtcNow;
      bool firstAhead = DateTime.Compare(first, now) >= 0;
      bool secondAhead = DateTime.Compare(second, now) >= 0;
      if (firstAhead != secondAhead)
        return firstAhead ? first : second;
      return DateTime.Compare(first, second) <= 0 ? first : second;
    }

    /// <summary>Every option of any licence, once each.</summary>
    internal static FSharpList<LicenseOptionType> mergeOptions(FSharpList<License> validLicenses)
    {
      return ListModule.Distinct(ListModule.Collect(LicenseMergingInternal.OptionsSelector.Instance, validLicenses));
    }
  }
}

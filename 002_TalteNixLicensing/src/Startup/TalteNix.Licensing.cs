/*
 * Combines the results of reading several licenses into one license. mergeLicenses splits the
 * results into valid licenses and read errors. With no valid license it reports NoValidLicense,
 * with exactly one it passes that license through, and with two or more it builds a new License,
 * folding each field over the list with its own merger class. The read errors are also folded into
 * a status code string that is kept beside the merge result. A separate Startup class holds two
 * shared log nodes and a counter.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.OptimizedClosures;
using TalteNix.Licensing;

namespace TalteNix.Licensing.Startup {
  internal static class LicenseLogging{
    internal static readonly global::TalteNix.Licensing.LicenseLogging.LogTree spaceNode;

    internal static readonly global::TalteNix.Licensing.LicenseLogging.LogTree emptyNode;

    internal static int counter;

    /// <summary>
    /// Builds both shared nodes once, before first use: one whose text is a single space and one
    /// whose text is empty.
    /// </summary>
    static LicenseLogging(){
      spaceNode = global::TalteNix.Licensing.LicenseLogging.LogTree.NewNode(" ");
      emptyNode = global::TalteNix.Licensing.LicenseLogging.LogTree.NewNode("");
    }
  }
}
namespace TalteNix.Licensing{
  [CompilationMapping(SourceConstructFlags.Module)]
  internal static partial class LicenseMergingInternal{
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static Lifetime mergeLifetime(License firstLic, FSharpList<License> validLicenses){
      return ListModule.Fold<License,Lifetime>(LicenseMergingInternal.LifetimeMerger.Instance, firstLic.md, validLicenses);
    }

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static DateTime mergeMaintenance(License firstLic, FSharpList<License> validLicenses){
      return ListModule.Fold<License,DateTime>(LicenseMergingInternal.MaintenanceMerger.Instance, firstLic.me, validLicenses);
    }

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static LicenseType mergeLicenseTypes(License firstLic, FSharpList<License> validLicenses){
      return ListModule.Fold<License,LicenseType>(LicenseMergingInternal.LicenseTypeMerger.Instance, firstLic.mc, validLicenses);
    }

    [Serializable]
    internal sealed class LifetimeMerger : FSharpFunc<Lifetime,License,Lifetime> {
      [System.Diagnostics.DebuggerNonUserCode()]
      internal LifetimeMerger(){
      }

      /// <summary>
      /// A temporary lifetime always beats a permanent one, so one time-limited license limits the
      /// merged license. Two temporary lifetimes combine into the date chosen by
      /// getEarliestDateFromNow. If the accumulator is neither permanent nor temporary, the current
      /// lifetime replaces it when it is either of those.
      /// </summary>
      public override Lifetime Invoke(Lifetime acc, License lic){
        Lifetime current = lic.md;
        if (acc.IsPermanent) {
          if (current.IsTemporary) {
            return lic.md;
          }
          return Lifetime.Permanent;
        }
        if (acc.IsTemporary) {
          if (current.IsTemporary) {
            Lifetime.Temporary accTemporary = (Lifetime.Temporary)acc;
            Lifetime.Temporary currentTemporary = (Lifetime.Temporary)current;
            DateTime currentExpires = currentTemporary._expires;
            DateTime accExpires = accTemporary._expires;
            // For example, if both licenses are temporary, the result is a new Temporary built
            // from the date that getEarliestDateFromNow picks out of the two expiry dates.
            return Lifetime.NewTemporary(LicenseMergingInternal.getEarliestDateFromNow(accExpires, currentExpires));
          }
          return acc;
        }
        if (current.IsPermanent) {
          return Lifetime.Permanent;
        }
        if (current.IsTemporary) {
          return lic.md;
        }
        return acc;
      }

      internal static readonly LicenseMergingInternal.LifetimeMerger Instance = new LicenseMergingInternal.LifetimeMerger();
    }

    [Serializable]
    internal sealed class MaintenanceMerger : FSharpFunc<DateTime,License,DateTime> {
      [System.Diagnostics.DebuggerNonUserCode()]
      internal MaintenanceMerger(){
      }

      public override DateTime Invoke(DateTime acc, License lic){
        // Each step keeps the date that getEarliestDateFromNow selects from the running date and
        // this license's maintenance date.
        return LicenseMergingInternal.getEarliestDateFromNow(acc, lic.me);
      }

      internal static readonly LicenseMergingInternal.MaintenanceMerger Instance = new LicenseMergingInternal.MaintenanceMerger();
    }

    [Serializable]
    internal sealed class LicenseTypeMerger : FSharpFunc<LicenseType,License,LicenseType> {
      [System.Diagnostics.DebuggerNonUserCode()]
      internal LicenseTypeMerger(){
      }

      /// <summary>
      /// Ranks the license types as Enterprise over Floating over Fixed. For example, folding
      /// Fixed, Floating, Fixed gives Floating, and any Enterprise license makes the result
      /// Enterprise.
      /// </summary>
      public override LicenseType Invoke(LicenseType acc, License lic){
        LicenseType current = lic.mc;
        if (acc.IsEnterprise || current.IsEnterprise) {
          return LicenseType.Enterprise;
        }
        if (acc.IsFloating || current.IsFloating) {
          return LicenseType.Floating;
        }
        return LicenseType.Fixed;
      }

      internal static readonly LicenseMergingInternal.LicenseTypeMerger Instance = new LicenseMergingInternal.LicenseTypeMerger();
    }

    /// <summary>
    /// Walks the F# list by hand. An empty list cell has a null tail, which ends the loop. Matching
    /// uses F# structural equality, so option values that are equal but not the same object still
    /// count as present.
    /// </summary>
    internal static bool contains<T>(T item, FSharpList<T> list){
      while (list.TailOrNull != null) {
        if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(item, list.HeadOrDefault))
          return true;
        list = list.TailOrNull;
      }
      return false;
    }

    [Serializable]
    internal sealed class FloatingSeatsFolder : FSharpFunc<ushort,License,FSharpFunc<ushort,ushort>,ushort> {
      [System.Diagnostics.DebuggerNonUserCode()]
      internal FloatingSeatsFolder(){
      }

      /// <summary>
      /// Fixed licenses add nothing. A floating license adds its EarthVolumetricStudio seat count,
      /// whatever product is being merged. Any other type skips the continuation k and yields 65535
      /// for this step.
      /// </summary>
      public override ushort Invoke(ushort acc, License lic, FSharpFunc<ushort,ushort> k){
        if (lic.mc.IsFixed) {
          return k.Invoke(acc);
        }
        if (lic.mc.IsFloating) {
          ushort seats = Licensing.getTotalSeats(TalteNixProduct.EarthVolumetricStudio, lic.mb);
          // The cast wraps modulo 65536 rather than throwing, unlike the checked sum in sumSeats.
          return k.Invoke((ushort)(acc + seats));
        }
        return 65535;
      }

      internal static readonly LicenseMergingInternal.FloatingSeatsFolder Instance = new LicenseMergingInternal.FloatingSeatsFolder();
    }

    internal static ushort sumSeats(FSharpList<License> validLicenses, TalteNixProduct product){
      ushort total = 0;
      FSharpList<License> node = validLicenses;
      while (node.TailOrNull != null) {
        ushort seats = Licensing.getTotalSeats(product, node.HeadOrDefault.mb);
        // The checked conversion throws OverflowException once the total passes 65535. For
        // example, 40000 + 30000 = 70000 fails here instead of wrapping to 4464.
        total = checked ((ushort)((uint)total + (uint)seats));
        node = node.TailOrNull;
      }
      return total;
    }

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static FSharpList<Tuple<TalteNixProduct,ushort>> mergeSeats(FSharpList<License> validLicenses, FSharpList<LicenseOptionType> mergedOptions){
      // Floating seats are counted through the continuation fold, starting from 0.
      ushort floatingSeats = List.foldk<ushort,License>(LicenseMergingInternal.FloatingSeatsFolder.Instance, 0, validLicenses);
      LicenseOptionType pdfOption = LicenseOptionType.PdfCreatorEnabled;
      ushort pdfSeats;
      // The PDF creator gets 65535 seats if any merged option list holds PdfCreatorEnabled, and 0
      // otherwise. It is not a per-license sum.
      if (LicenseMergingInternal.contains<LicenseOptionType>(pdfOption, mergedOptions)) {
        pdfSeats = 65535;
      }
      else {
        pdfSeats = 0;
      }
      // The six seat counts are passed by position, so their order must match the parameters of
      // createSeatsMap.
      return Licensing.createSeatsMap<ushort>(LicenseMergingInternal.sumSeats(validLicenses, TalteNixProduct.EnterVolForArcGis), LicenseMergingInternal.sumSeats(validLicenses, TalteNixProduct.EnterVolTools), LicenseMergingInternal.sumSeats(validLicenses, TalteNixProduct.EnterVolGeology), LicenseMergingInternal.sumSeats(validLicenses, TalteNixProduct.EnterVolGeoStats), floatingSeats, pdfSeats);
    }

    [Serializable]
    internal sealed class CustomerMerger : FSharpFunc<Customer,License,Customer> {
      [System.Diagnostics.DebuggerNonUserCode()]
      internal CustomerMerger(){
      }

      /// <summary>
      /// Prefers a customer with both name and id, then one with only an id. Otherwise the current
      /// license's customer replaces the accumulator. For example, Id, NameAndId, Id folds to the
      /// NameAndId value.
      /// </summary>
      public override Customer Invoke(Customer acc, License lic){
        Customer current = lic.mf;
        if (acc is Customer.NameAndId) {
          return acc;
        }
        if (acc is Customer.Id && !(current is Customer.NameAndId)) {
          return acc;
        }
        return lic.mf;
      }

      internal static readonly LicenseMergingInternal.CustomerMerger Instance = new LicenseMergingInternal.CustomerMerger();
    }

    internal static Customer mergeCustomer(FSharpList<License> validLicenses){
      // The seed is NoId, so the first license's customer always replaces it.
      return ListModule.Fold<License,Customer>(LicenseMergingInternal.CustomerMerger.Instance, Customer.NoId, validLicenses);
    }

    [Serializable]
    internal sealed class OptionsSelector : FSharpFunc<License,FSharpList<LicenseOptionType>> {
      [System.Diagnostics.DebuggerNonUserCode()]
      internal OptionsSelector(){
      }

      public override FSharpList<LicenseOptionType> Invoke(License lic){
        return lic.mg;
      }

      internal static readonly LicenseMergingInternal.OptionsSelector Instance = new LicenseMergingInternal.OptionsSelector();
    }

    internal static string getProviderStatusCode(IEnumerable<LicenseReadError> errors){
      return SeqModule.Fold<LicenseReadError,string>(LicenseMergingInternal.StatusCodeFolder.Instance, "", errors);
    }

    [Serializable]
    internal sealed class StatusCodeFolder : FSharpFunc<string,LicenseReadError,string> {
      [System.Diagnostics.DebuggerNonUserCode()]
      internal StatusCodeFolder(){
      }

      /// <summary>
      /// Only NoProviderFound errors add anything: the text of their message before the first ':'
      /// character, or the whole message if it has none. The pieces are joined with no separator.
      /// For example, "E1: a", another error kind, and "E2: b" give "E1E2".
      /// </summary>
      public override string Invoke(string acc, LicenseReadError error){
        string code;
        if (error.IsNoProviderFound) {
          LicenseReadError.NoProviderFound noProvider = (LicenseReadError.NoProviderFound)error;
          string message = noProvider.item;
          FSharpOption<string> firstPart = ArrayModule.TryHead<string>(message.Split(new char[] { ':' }));
          if (firstPart != null) {
            code = firstPart.Value;
          }
          else {
            code = "";
          }
        }
        else {
          code = "";
        }
        return acc + code;
      }

      internal static readonly LicenseMergingInternal.StatusCodeFolder Instance = new LicenseMergingInternal.StatusCodeFolder();
    }

    internal static LicenseMerge mergeLicenses(IEnumerable<FSharpResult<License,LicenseReadError>> licenses){
      // The partition puts successful results in Item1 and errors in Item2.
      Tuple<FSharpList<License>,FSharpList<LicenseReadError>> partitioned = Result.partition<License,LicenseReadError>(licenses);
      FSharpList<License> validLicenses = partitioned.Item1;
      FSharpList<LicenseReadError> errors = partitioned.Item2;
      MergeResult result;
      // An empty list has a null tail, and a one-element list has a tail whose own tail is null.
      // This is how the code tells the zero, one and many cases apart without counting.
      if (validLicenses.TailOrNull == null) {
        result = MergeResult.NoValidLicense;
      }
      else if (validLicenses.TailOrNull.TailOrNull == null) {
        result = MergeResult.NewSingleProvider(validLicenses.HeadOrDefault);
      }
      else {
        License firstLic = ListModule.Head<License>(validLicenses);
        // The options are merged first because mergeSeats needs them to decide the PDF creator
        // seats.
        FSharpList<LicenseOptionType> mergedOptions = mergeOptions(validLicenses);
        ProviderSource source = ProviderSource.Merge;
        FSharpList<Tuple<TalteNixProduct,ushort>> seats = LicenseMergingInternal.mergeSeats(validLicenses, mergedOptions);
        LicenseType licenseType = LicenseMergingInternal.mergeLicenseTypes(firstLic, validLicenses);
        Lifetime lifetime = LicenseMergingInternal.mergeLifetime(firstLic, validLicenses);
        DateTime maintenance = LicenseMergingInternal.mergeMaintenance(firstLic, validLicenses);
        Customer customer = LicenseMergingInternal.mergeCustomer(validLicenses);
        License merged = new License(source, seats, licenseType, lifetime, maintenance, customer, mergedOptions);
        // The merged result keeps the source licenses alongside the new License.
        result = MergeResult.NewMerged(merged, validLicenses);
      }
      // The errors and their status code are attached in every case, including when there is no
      // valid license.
      return new LicenseMerge(result, errors, LicenseMergingInternal.getProviderStatusCode(errors));
    }
  }

  [CompilationMapping(SourceConstructFlags.Module)]
  public static class LicenseScanning{
    [Serializable]
    internal sealed class LicenseFileReader : FSharpFunc<IntelliLock.Licensing.License,FSharpResult<License,LicenseReadError>> {
      [System.Diagnostics.DebuggerNonUserCode()]
      internal LicenseFileReader(){
      }

      /// <summary>
      /// Wraps readLicenseFile as an F# function value, so each IntelliLock license can be mapped
      /// to a read result of a License or a LicenseReadError.
      /// </summary>
      public override FSharpResult<License,LicenseReadError> Invoke(IntelliLock.Licensing.License softwareLic){
        return SoftwareLicenseInternal.readLicenseFile(softwareLic);
      }

      internal static readonly LicenseScanning.LicenseFileReader Instance = new LicenseScanning.LicenseFileReader();
    }
  }
}

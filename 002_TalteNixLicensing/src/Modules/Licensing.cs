using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace TalteNix.Licensing
{
  [CompilationMapping(SourceConstructFlags.Module)]
  internal static class Licensing
  {
    /// <summary>All seats of product in a seats list.</summary>
    internal static ushort getTotalSeats(TalteNixProduct product, FSharpList<Tuple<TalteNixProduct, ushort>> seats)
    {
      ushort total = 0;
      foreach (Tuple<TalteNixProduct, ushort> seat in seats)
      {
        if (seat.Item1 == product)
          total = checked ((ushort) (total + seat.Item2));
      }
      return total;
    }

    /// <summary>A seats list over every product, in the order of the arguments.</summary>
    internal static FSharpList<Tuple<TalteNixProduct, T>> createSeatsMap<T>(T enterVolForArcGis, T enterVolTools, T enterVolGeology, T enterVolGeoStats, T earthVolumetricStudio, T pdfCreator)
    {
      return ListModule.OfArray(new Tuple<TalteNixProduct, T>[]
      {
        new Tuple<TalteNixProduct, T>(TalteNixProduct.EnterVolForArcGis, enterVolForArcGis),
        new Tuple<TalteNixProduct, T>(TalteNixProduct.EnterVolTools, enterVolTools),
        new Tuple<TalteNixProduct, T>(TalteNixProduct.EnterVolGeology, enterVolGeology),
        new Tuple<TalteNixProduct, T>(TalteNixProduct.EnterVolGeoStats, enterVolGeoStats),
        new Tuple<TalteNixProduct, T>(TalteNixProduct.EarthVolumetricStudio, earthVolumetricStudio),
        new Tuple<TalteNixProduct, T>(TalteNixProduct.PdfCreator, pdfCreator)
      });
    }
  }

  [CompilationMapping(SourceConstructFlags.Module)]
  internal static class Result
  {
    internal static bool isError<T, TError>(FSharpResult<T, TError> result) => result.IsError;

    internal static FSharpResult<T, TError> ofOption<TError, T>(TError error, FSharpOption<T> option)
    {
      return option == null ? FSharpResult<T, TError>.NewError(error) : FSharpResult<T, TError>.NewOk(option.Value);
    }

    /// <summary>The Ok values and the errors, each in the order given.</summary>
    internal static Tuple<FSharpList<T>, FSharpList<TError>> partition<T, TError>(IEnumerable<FSharpResult<T, TError>> results)
    {
      List<T> oks = new List<T>();
      List<TError> errors = new List<TError>();
      foreach (FSharpResult<T, TError> result in results)
      {
        if (result.IsOk)
          oks.Add(result.ResultValue);
        else
          errors.Add(result.ErrorValue);
      }
      return new Tuple<FSharpList<T>, FSharpList<TError>>(ListModule.OfSeq(oks), ListModule.OfSeq(errors));
    }
  }

  [CompilationMapping(SourceConstructFlags.Module)]
  internal static class List
  {
    /// <summary>
    /// A fold whose folder gets the rest of the fold as a continuation: it goes on by calling it,
    /// or ends the fold with its own value by not calling it.
    /// </summary>
    internal static TState foldk<TState, T>(FSharpFunc<TState, FSharpFunc<T, FSharpFunc<FSharpFunc<TState, TState>, TState>>> folder, TState state, FSharpList<T> list)
    {
      if (list.IsEmpty)
        return state;
      FSharpFunc<TState, TState> rest = FuncConvert.FromFunc<TState, TState>(next => List.foldk(folder, next, list.Tail));
      return FSharpFunc<TState, T>.InvokeFast(folder, state, list.Head, rest);
    }
  }

  [CompilationMapping(SourceConstructFlags.Module)]
  internal static class Array
  {
    /// <summary>A fold whose folder also gets each item's index.</summary>
    internal static TState foldi<TState, T>(FSharpFunc<int, FSharpFunc<TState, FSharpFunc<T, TState>>> folder, TState state, T[] array)
    {
      for (int i = 0; i < array.Length; i++)
        state = FSharpFunc<int, TState>.InvokeFast(folder, i, state, array[i]);
      return state;
    }
  }

  /// <summary>
  /// The customer-id derivation is not in the tree: computePassword refuses, so no licence file's
  /// company yields an id.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  internal static class Crypto
  {
    internal static string computePassword(bool numeric, string input)
    {
      throw new NotSupportedException("The licence password derivation is not available.");
    }
  }

  /// <summary>
  /// The encoding of the short dates in update files and old SuperPro cells is not in the tree:
  /// both members refuse.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  internal static class LegacyDateHandling
  {
    internal static DateTime referenceTime => throw new NotSupportedException("The legacy date encoding is not available.");

    internal static DateTime shortToDate(ushort value)
    {
      throw new NotSupportedException("The legacy date encoding is not available.");
    }
  }

  /// <summary>The licence file that software updates replace, beside the program.</summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  internal static class LicenseFile
  {
    internal static string getLicenseFilePath => Path.Combine(AppContext.BaseDirectory, "TalteNix.license");

    internal static bool fileIsApplied(string path, byte[] contents)
    {
      return File.Exists(path) && ((ReadOnlySpan<byte>) File.ReadAllBytes(path)).SequenceEqual(contents);
    }

    internal static void replaceFileContents(byte[] contents)
    {
      File.WriteAllBytes(LicenseFile.getLicenseFilePath, contents);
    }

    internal static void saveBackup()
    {
      File.Copy(LicenseFile.getLicenseFilePath, LicenseFile.getLicenseFilePath + ".bak", true);
    }
  }

  [CompilationMapping(SourceConstructFlags.Module)]
  internal static class Native
  {
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class DiskInfo
    {
      /// <summary>
      /// This machine's id as a dongle's HardwareId cell holds it: a hash of the machine id (or,
      /// without one, the machine name), never 0, which the cell uses for "not tied".
      /// </summary>
      internal static ushort getHardwareId()
      {
        string machine = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
        uint hash = 2166136261;
        foreach (char c in machine)
          hash = (hash ^ c) * 16777619;
        ushort id = (ushort) (hash ^ (hash >> 16));
        return id == 0 ? (ushort) 1 : id;
      }
    }
  }

  [CompilationMapping(SourceConstructFlags.Module)]
  public static class LicenseLogging
  {
    /// <summary>A node of the licence log.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class LogTree : StructuralValue<LogTree>
    {
      internal readonly string item;

      internal LogTree(string item) => this.item = item;

      public int Tag => 0;

      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static LogTree NewNode(string item) => new LogTree(item);

      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      public string Item => this.item;

      internal override object[] Fields => new object[] { this.item };
    }
  }
}

#pragma warning disable CS8981 // g.hg is the name the SuperPro module reads
/// <summary>
/// The SuperPro tables (cut-off date, constant key codes, active cells, cell map, date-format map)
/// are not in the tree: each refuses, so every SuperPro check fails closed. rq is the lock object.
/// </summary>
internal static class g
{
  internal static class hg
  {
    internal static readonly object rq = new object();

    internal static DateTime rp => throw Refused();

    internal static Tuple<int, ushort>[] rr => throw Refused();

    internal static int[] rs => throw Refused();

    internal static FSharpMap<TalteNix.Licensing.TalteNixCell, int> rt => throw Refused();

    internal static FSharpMap<TalteNix.Licensing.TalteNixCell, TalteNix.Licensing.TalteNixCell> ru => throw Refused();

    private static NotSupportedException Refused() => new NotSupportedException("The SuperPro key tables are not available.");
  }
}

/*
 * Defines immutable record types that carry licensing data: a wrapper around a
 * LicenseUpdateResult, a dongle index and serial pair, and a full license description. A console
 * logger is defined alongside them. Each record stores its values in internal fields that only the
 * constructor sets, and exposes them through read-only properties. Equality, ordering and hashing
 * are structural: fields are compared one after another, and a record that holds another record
 * (LicenseInfo holding DongleInfoOld) hands off to that record's own comparison and hash.
 * ConsoleLogger implements ILogger by choosing a console colour from the LogType and writing each
 * message on its own line.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace TalteNix.Licensing
{
    /// <summary>
    /// Wraps a single LicenseUpdateResult in a reference-typed record. Equality, ordering and
    /// hashing all pass straight through to the wrapped value, so two wrappers behave exactly as
    /// their results do.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class LicenseUpdateResultObj : IEquatable<LicenseUpdateResultObj>, IStructuralEquatable, IComparable<LicenseUpdateResultObj>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Backing store for result. It is assigned only in the constructor, so the wrapper cannot
        /// change after creation and its hash stays stable.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal LicenseUpdateResult resultValue;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public LicenseUpdateResult result
        {
            [DebuggerNonUserCode]
            get
            {
                return resultValue;
            }
        }

        public LicenseUpdateResultObj(LicenseUpdateResult result)
        {
            resultValue = result;
        }

        /// <summary>
        /// Formats with F#'s "%+A" structured printer, which renders the record with its field
        /// names and the wrapped value's own representation.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LicenseUpdateResultObj, string>>(new PrintfFormat<FSharpFunc<LicenseUpdateResultObj, string>, Unit, string, string, LicenseUpdateResultObj>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by the wrapped result using F#'s generic comparer. A null argument sorts before
        /// this instance, so the method returns 1 for it.
        /// </summary>
        public int CompareTo(LicenseUpdateResultObj obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    IComparer comparer = LanguagePrimitives.GenericComparer;
                    return resultValue.CompareTo(obj.resultValue, comparer);
                }

                return 1;
            }

            if (obj != null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Casts before passing on. A null argument becomes a null record and yields 1, while an
        /// object of another type throws InvalidCastException instead of returning a value.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((LicenseUpdateResultObj)obj);
        }

        /// <summary>
        /// Structural variant for callers that compare through their own comparer. The supplied
        /// comp is passed down to the wrapped result in place of the generic comparer.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            LicenseUpdateResultObj other = (LicenseUpdateResultObj)obj;
            if (this != null)
            {
                if (other != null)
                {
                    return resultValue.CompareTo(other.resultValue, comp);
                }

                return 1;
            }

            if (other != null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Mixes the wrapped result's hash into a seed of 0 with the shift-and-add step the other
        /// records also use: hash = C + (h + (0 &lt;&lt; 6) + (0 &gt;&gt; 2)). For this single
        /// field that reduces to C + h, where C is the fixed constant below. Arithmetic runs
        /// unchecked, so overflow wraps.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int hash = 0;
                hash = -1640531527 + (resultValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            return 0;
        }

        /// <summary>
        /// Uses F#'s generic equality comparer so that the parameterless hash agrees with
        /// Equals(object), as dictionaries and hash sets require.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Returns false for any object that is not a LicenseUpdateResultObj, including null.
        /// Otherwise it compares the wrapped results with the supplied comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                LicenseUpdateResultObj other = obj as LicenseUpdateResultObj;
                if (other != null)
                {
                    return resultValue.Equals(other.resultValue, comp);
                }

                return false;
            }

            return !(obj != null);
        }

        /// <summary>
        /// Static accessor that returns the wrapped result and can be passed around as a plain
        /// function. It dereferences r directly, so a null argument raises NullReferenceException.
        /// </summary>
        public static LicenseUpdateResult readResult(LicenseUpdateResultObj r)
        {
            return r.resultValue;
        }

        /// <summary>
        /// Typed equality without a custom comparer: the wrapped results decide, and a null
        /// argument is never equal to this instance.
        /// </summary>
        public bool Equals(LicenseUpdateResultObj obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    return resultValue.Equals(obj.resultValue);
                }

                return false;
            }

            return !(obj != null);
        }

        /// <summary>
        /// Checks the type first, so a value of another type or null returns false rather than
        /// throwing as CompareTo(object) does.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            LicenseUpdateResultObj other = obj as LicenseUpdateResultObj;
            if (other != null)
            {
                return Equals(other);
            }

            return false;
        }
    }

    /// <summary>
    /// Pairs an int index with a ushort serial number. Two instances are equal only when both
    /// fields match. They sort by index first, and the serial number breaks ties.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class DongleInfoOld : IEquatable<DongleInfoOld>, IStructuralEquatable, IComparable<DongleInfoOld>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Both backing fields are written once by the constructor and never changed afterwards,
        /// which keeps hash codes stable for the object's lifetime.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int indexValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ushort serialNumberValue;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int index
        {
            [DebuggerNonUserCode]
            get
            {
                return indexValue;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public ushort serialNumber
        {
            [DebuggerNonUserCode]
            get
            {
                return serialNumberValue;
            }
        }

        public DongleInfoOld(int index, ushort serialNumber)
        {
            indexValue = index;
            serialNumberValue = serialNumber;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DongleInfoOld, string>>(new PrintfFormat<FSharpFunc<DongleInfoOld, string>, Unit, string, string, DongleInfoOld>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Compares index first and returns as soon as the indexes differ; only equal indexes fall
        /// through to the serial number. For example, (2, 900) sorts before (3, 5), and (3, 5)
        /// sorts before (3, 7).
        /// </summary>
        public int CompareTo(DongleInfoOld obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    // The explicit greater and less tests yield exactly -1, 0 or 1 rather than a
                    // raw difference.
                    int order = (indexValue > obj.indexValue) ? 1 : ((indexValue < obj.indexValue) ? -1 : 0);
                    if (order < 0)
                    {
                        return order;
                    }

                    if (order > 0)
                    {
                        return order;
                    }

                    return (serialNumberValue > obj.serialNumberValue) ? 1 : ((serialNumberValue < obj.serialNumberValue) ? -1 : 0);
                }

                return 1;
            }

            if (obj != null)
            {
                return -1;
            }

            return 0;
        }

        public int CompareTo(object obj)
        {
            return CompareTo((DongleInfoOld)obj);
        }

        /// <summary>
        /// Uses the same field order as CompareTo(DongleInfoOld). comp is accepted for the
        /// interface but not consulted, because both fields are primitives compared directly.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            DongleInfoOld other = (DongleInfoOld)obj;
            if (this != null)
            {
                if (other != null)
                {
                    int order = (indexValue > other.indexValue) ? 1 : ((indexValue < other.indexValue) ? -1 : 0);
                    if (order < 0)
                    {
                        return order;
                    }

                    if (order > 0)
                    {
                        return order;
                    }

                    return (serialNumberValue > other.serialNumberValue) ? 1 : ((serialNumberValue < other.serialNumberValue) ? -1 : 0);
                }

                return 1;
            }

            if (other != null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Folds the fields last to first into a seed of 0. First h1 = C + serial, then h2 = C +
        /// (index + (h1 &lt;&lt; 6) + (h1 &gt;&gt; 2)), where C is the constant used throughout.
        /// With serial 5 and index 0, the result is C + (h1 &lt;&lt; 6) + (h1 &gt;&gt; 2) with h1 =
        /// C + 5. The int right shift keeps the sign, and overflow wraps silently.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int hash = 0;
                // The ushort widens to int before the addition, so the serial number contributes
                // its full 0 to 65535 range.
                hash = -1640531527 + (serialNumberValue + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (indexValue + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            return 0;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Compares index and then serial number with ==. comp is ignored because both values are
        /// primitives.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                DongleInfoOld other = obj as DongleInfoOld;
                if (other != null)
                {
                    if (indexValue == other.indexValue)
                    {
                        return serialNumberValue == other.serialNumberValue;
                    }

                    return false;
                }

                return false;
            }

            return !(obj != null);
        }

        /// <summary>
        /// Short-circuits on index, so the serial number is compared only when the indexes agree.
        /// </summary>
        public bool Equals(DongleInfoOld obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (indexValue == obj.indexValue)
                    {
                        return serialNumberValue == obj.serialNumberValue;
                    }

                    return false;
                }

                return false;
            }

            return !(obj != null);
        }

        public sealed override bool Equals(object obj)
        {
            DongleInfoOld other = obj as DongleInfoOld;
            if (other != null)
            {
                return Equals(other);
            }

            return false;
        }
    }

    /// <summary>
    /// Describes one license: its dongle, per-product seat counts, license type, lifetime,
    /// maintenance date, customer id and port. Structural equality and ordering walk these seven
    /// fields in exactly that order, while hashing walks them in reverse.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class LicenseInfo : IEquatable<LicenseInfo>, IStructuralEquatable, IComparable<LicenseInfo>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DongleInfoOld infoValue;

        /// <summary>
        /// Immutable F# list of (product, seat count) pairs. List order matters to both equality
        /// and comparison, so the same seats listed in a different order make two licenses unequal.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<Tuple<TalteNixProduct, ushort>> seatsValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal LicenseType licenseTypeValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Lifetime lifetimeValue;

        /// <summary>
        /// Compared through DateTime.Compare and DateTime.Equals, which look only at ticks. Two
        /// values that differ only in DateTimeKind therefore count as equal.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DateTime maintenanceValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ushort customerIdValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ushort portValue;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public DongleInfoOld info
        {
            [DebuggerNonUserCode]
            get
            {
                return infoValue;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpList<Tuple<TalteNixProduct, ushort>> seats
        {
            [DebuggerNonUserCode]
            get
            {
                return seatsValue;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public LicenseType licenseType
        {
            [DebuggerNonUserCode]
            get
            {
                return licenseTypeValue;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public Lifetime lifetime
        {
            [DebuggerNonUserCode]
            get
            {
                return lifetimeValue;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public DateTime maintenance
        {
            [DebuggerNonUserCode]
            get
            {
                return maintenanceValue;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public ushort customerId
        {
            [DebuggerNonUserCode]
            get
            {
                return customerIdValue;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public ushort port
        {
            [DebuggerNonUserCode]
            get
            {
                return portValue;
            }
        }

        /// <summary>
        /// Stores the arguments by reference with no validation. If info or seats is null, the
        /// comparison, equality and hashing methods throw NullReferenceException when they reach
        /// that field.
        /// </summary>
        public LicenseInfo(DongleInfoOld info, FSharpList<Tuple<TalteNixProduct, ushort>> seats, LicenseType licenseType, Lifetime lifetime, DateTime maintenance, ushort customerId, ushort port)
        {
            infoValue = info;
            seatsValue = seats;
            licenseTypeValue = licenseType;
            lifetimeValue = lifetime;
            maintenanceValue = maintenance;
            customerIdValue = customerId;
            portValue = port;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LicenseInfo, string>>(new PrintfFormat<FSharpFunc<LicenseInfo, string>, Unit, string, string, LicenseInfo>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Compares lexicographically: each field is consulted only if all earlier ones are equal,
        /// in the order info, seats, licenseType, lifetime, maintenance, customerId, port. For
        /// instance, two licenses on the same dongle with seats [(A, 1)] and [(A, 2)] are ordered
        /// by that seat count and never reach the later fields.
        /// </summary>
        public int CompareTo(LicenseInfo obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    // One generic comparer is passed into each nested structural comparison, so
                    // the dongle, the seat list and the other composite fields all use F#'s
                    // generic ordering.
                    IComparer comparer = LanguagePrimitives.GenericComparer;
                    int order = infoValue.CompareTo(obj.infoValue, comparer);
                    if (order < 0)
                    {
                        return order;
                    }

                    if (order > 0)
                    {
                        return order;
                    }

                    // F# lists compare element by element, and a list that is a prefix of a longer
                    // one sorts first. Each tuple compares its product before its seat count.
                    order = seatsValue.CompareTo(obj.seatsValue, comparer);
                    if (order < 0)
                    {
                        return order;
                    }

                    if (order > 0)
                    {
                        return order;
                    }

                    order = licenseTypeValue.CompareTo(obj.licenseTypeValue, comparer);
                    if (order < 0)
                    {
                        return order;
                    }

                    if (order > 0)
                    {
                        return order;
                    }

                    order = lifetimeValue.CompareTo(obj.lifetimeValue, comparer);
                    if (order < 0)
                    {
                        return order;
                    }

                    if (order > 0)
                    {
                        return order;
                    }

                    order = DateTime.Compare(maintenanceValue, obj.maintenanceValue);
                    if (order < 0)
                    {
                        return order;
                    }

                    if (order > 0)
                    {
                        return order;
                    }

                    // customerId and port are ushort values, compared numerically with explicit
                    // -1, 0 or 1 results.
                    order = (customerIdValue > obj.customerIdValue) ? 1 : ((customerIdValue < obj.customerIdValue) ? -1 : 0);
                    if (order < 0)
                    {
                        return order;
                    }

                    if (order > 0)
                    {
                        return order;
                    }

                    return (portValue > obj.portValue) ? 1 : ((portValue < obj.portValue) ? -1 : 0);
                }

                return 1;
            }

            if (obj != null)
            {
                return -1;
            }

            return 0;
        }

        public int CompareTo(object obj)
        {
            return CompareTo((LicenseInfo)obj);
        }

        /// <summary>
        /// Follows the same order as the typed overload, but passes the caller's comparer into
        /// every nested field. A non-LicenseInfo argument throws InvalidCastException at the cast.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            LicenseInfo licenseInfo = (LicenseInfo)obj;
            if (this != null)
            {
                if (licenseInfo != null)
                {
                    int order = infoValue.CompareTo(licenseInfo.infoValue, comp);
                    if (order < 0)
                    {
                        return order;
                    }

                    if (order > 0)
                    {
                        return order;
                    }

                    order = seatsValue.CompareTo(licenseInfo.seatsValue, comp);
                    if (order < 0)
                    {
                        return order;
                    }

                    if (order > 0)
                    {
                        return order;
                    }

                    order = licenseTypeValue.CompareTo(licenseInfo.licenseTypeValue, comp);
                    if (order < 0)
                    {
                        return order;
                    }

                    if (order > 0)
                    {
                        return order;
                    }

                    order = lifetimeValue.CompareTo(licenseInfo.lifetimeValue, comp);
                    if (order < 0)
                    {
                        return order;
                    }

                    if (order > 0)
                    {
                        return order;
                    }

                    order = DateTime.Compare(maintenanceValue, licenseInfo.maintenanceValue);
                    if (order < 0)
                    {
                        return order;
                    }

                    if (order > 0)
                    {
                        return order;
                    }

                    order = (customerIdValue > licenseInfo.customerIdValue) ? 1 : ((customerIdValue < licenseInfo.customerIdValue) ? -1 : 0);
                    if (order < 0)
                    {
                        return order;
                    }

                    if (order > 0)
                    {
                        return order;
                    }

                    return (portValue > licenseInfo.portValue) ? 1 : ((portValue < licenseInfo.portValue) ? -1 : 0);
                }

                return 1;
            }

            if (licenseInfo != null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Hashes the fields in reverse, port first and info last, each step computing hash = C +
        /// (fieldHash + (hash &lt;&lt; 6) + (hash &gt;&gt; 2)). Every earlier value is shifted and
        /// mixed into the next, so swapping two field values generally changes the result.
        /// Unchecked overflow wraps.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int hash = 0;
                hash = -1640531527 + (portValue + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (customerIdValue + ((hash << 6) + (hash >> 2)));
                // DateTime goes through F#'s generic hash helper with the given comparer, matching
                // the other fields that also receive comp.
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, maintenanceValue) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (lifetimeValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (licenseTypeValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (seatsValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (infoValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            return 0;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The nested ifs short-circuit: the first differing field returns false, and later fields,
        /// including the seat list, are skipped. An object of another type also gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                LicenseInfo other = obj as LicenseInfo;
                if (other != null)
                {
                    if (infoValue.Equals(other.infoValue, comp))
                    {
                        if (seatsValue.Equals(other.seatsValue, comp))
                        {
                            if (licenseTypeValue.Equals(other.licenseTypeValue, comp))
                            {
                                if (lifetimeValue.Equals(other.lifetimeValue, comp))
                                {
                                    if (DateTime.Equals(maintenanceValue, other.maintenanceValue))
                                    {
                                        if (customerIdValue == other.customerIdValue)
                                        {
                                            return portValue == other.portValue;
                                        }

                                        return false;
                                    }

                                    return false;
                                }

                                return false;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                return false;
            }

            return !(obj != null);
        }

        public bool Equals(LicenseInfo obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    // Without a caller-supplied comparer, the dongle uses its typed Equals and the
                    // seat list uses F#'s ER equality intrinsic. That intrinsic compares elements
                    // pairwise and requires both lists to have the same length.
                    if (infoValue.Equals(obj.infoValue))
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Tuple<TalteNixProduct, ushort>>>(seatsValue, obj.seatsValue))
                        {
                            if (licenseTypeValue.Equals(obj.licenseTypeValue))
                            {
                                if (lifetimeValue.Equals(obj.lifetimeValue))
                                {
                                    if (DateTime.Equals(maintenanceValue, obj.maintenanceValue))
                                    {
                                        if (customerIdValue == obj.customerIdValue)
                                        {
                                            return portValue == obj.portValue;
                                        }

                                        return false;
                                    }

                                    return false;
                                }

                                return false;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                return false;
            }

            return !(obj != null);
        }

        /// <summary>
        /// Type-tests before handing off to the typed Equals, so null or a foreign type yields
        /// false instead of an exception.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            LicenseInfo other = obj as LicenseInfo;
            if (other != null)
            {
                return Equals(other);
            }

            return false;
        }
    }

    /// <summary>
    /// Writes log messages to standard output and picks a foreground colour from each message's
    /// LogType.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class ConsoleLogger : ILogger
    {
        /// <summary>
        /// Warning prints yellow, Error prints red, and any other value, Information included,
        /// prints gray. After each write the colour is set to gray, so later output is gray
        /// whatever colour the console had before the call.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1,
            1
        })]
        internal void log(LogType logType, string message)
        {
            switch (logType)
            {
                case LogType.Warning:
                    Console.ForegroundColor = ConsoleColor.Yellow;

                    break;
                case LogType.Error:
                    Console.ForegroundColor = ConsoleColor.Red;

                    break;
                default:
                    Console.ForegroundColor = ConsoleColor.Gray;

                    break;
            }

            Console.WriteLine(message);
            Console.ForegroundColor = ConsoleColor.Gray;
        }

        /// <summary>
        /// A message without a type is logged as Information and so is printed in gray.
        /// </summary>
        void ILogger.Log(string message)
        {
            this.log(LogType.Information, message);
        }

        /// <summary>
        /// Passes the caller's LogType straight through, so the colour is chosen by the switch in
        /// log.
        /// </summary>
        void ILogger.Log(LogType type, string message)
        {
            this.log(type, message);
        }
    }
}

/*
 * Represents a license update as exactly one of three cases: Maintenance, Software or Full, each
 * carrying a single payload record. Callers build values only through the NewMaintenance,
 * NewSoftware and NewFull factories and test the case with the IsX properties or Tag (0, 1, 2).
 * Equality, ordering and hashing first compare the case tags and only then delegate to the
 * payload's own Equals, CompareTo or GetHashCode, forwarding a caller-supplied comparer where one
 * is given. ToString and the debugger display use FSharp.Core structured printf formatting, and
 * the nested proxy classes expose each payload in the debugger.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using LanguagePrimitives = Microsoft.FSharp.Core.LanguagePrimitives;
using ExtraTopLevelOperators = Microsoft.FSharp.Core.ExtraTopLevelOperators;
namespace TalteNix.Licensing
{
    [Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public abstract class LicenseUpdate : IEquatable<LicenseUpdate>, IStructuralEquatable, IComparable<LicenseUpdate>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Being internal, this constructor stops code outside this assembly from deriving further
        /// cases. Every tag test below treats any value that is neither Full nor Software as
        /// Maintenance, so it relies on this.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        internal LicenseUpdate()
        {
        }

        /// <summary>
        /// Builds case 0. The payload is stored as given, with no null check, and later comparisons
        /// call methods on it.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        public static LicenseUpdate NewMaintenance(MaintenanceInfo item)
        {
            return new LicenseUpdate.Maintenance(item);
        }
        /// <summary>
        /// Type test against the nested subclass, so this agrees with Tag == 0 for every value
        /// built through NewMaintenance.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsMaintenance
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this is LicenseUpdate.Maintenance; }
        }

        /// <summary>
        /// Builds case 1, storing the payload unchanged.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        public static LicenseUpdate NewSoftware(SoftwareInfo item)
        {
            return new LicenseUpdate.Software(item);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsSoftware
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this is LicenseUpdate.Software; }
        }

        /// <summary>
        /// Builds case 2, storing the payload unchanged.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        public static LicenseUpdate NewFull(FullUpdateInfo item)
        {
            return new LicenseUpdate.Full(item);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsFull
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this is LicenseUpdate.Full; }
        }

        /// <summary>
        /// The tag is not stored in a field. It is worked out from the runtime type each time, with
        /// Maintenance as the fallback value 0.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public int Tag
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this is LicenseUpdate.Full ? 2 : this is LicenseUpdate.Software ? 1 : 0;
            }
        }
        /// <summary>
        /// Backs the DebuggerDisplay attributes on this class and on each case class, so the
        /// debugger shows the formatted value rather than the type name.
        /// </summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
        [System.Diagnostics.DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LicenseUpdate, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<LicenseUpdate, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Uses the %+A structured format, which prints the case name together with its payload
        /// contents.
        /// </summary>
        public override string ToString()
        {
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LicenseUpdate, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<LicenseUpdate, string>, Unit, string, string, LicenseUpdate>("%+A")).Invoke(this);
        }
        /// <summary>
        /// Orders values by case first, so every Maintenance sorts before every Software, which
        /// sorts before every Full. Values of the same case are then ordered by their payloads
        /// using FSharp.Core's GenericComparer. For example, Maintenance against Full returns 0 - 2
        /// = -2 without ever looking at the payloads.
        /// </summary>
        public int CompareTo(LicenseUpdate obj)
        {
            if ((object)this != null)
            {
                if ((object)obj != null)
                {
                    // Same tag derivation as the Tag property, repeated inline for both operands.
                    int num = (this is LicenseUpdate.Full) ? 2 : ((this is LicenseUpdate.Software) ? 1 : 0);
                    int num2 = (obj is LicenseUpdate.Full) ? 2 : ((obj is LicenseUpdate.Software) ? 1 : 0);
                    if (num == num2)
                    {
                        LicenseUpdate licenseUpdate = this;
                        // Once the tags are equal, checking this value's type is enough, and the
                        // cast of obj to the same subclass cannot fail.
                        if (licenseUpdate is LicenseUpdate.Software)
                        {
                            LicenseUpdate.Software software = (LicenseUpdate.Software)this;
                            LicenseUpdate.Software software2 = (LicenseUpdate.Software)obj;
                            IComparer genericComparer2 = LanguagePrimitives.GenericComparer;
                            SoftwareInfo item3 = software.item;
                            SoftwareInfo item4 = software2.item;
                            return item3.CompareTo(item4, genericComparer2);
                        }
                        if (licenseUpdate is LicenseUpdate.Full)
                        {
                            LicenseUpdate.Full full = (LicenseUpdate.Full)this;
                            LicenseUpdate.Full full2 = (LicenseUpdate.Full)obj;
                            IComparer genericComparer3 = LanguagePrimitives.GenericComparer;
                            FullUpdateInfo item5 = full.item;
                            FullUpdateInfo item6 = full2.item;
                            return item5.CompareTo(item6, genericComparer3);
                        }
                        // Reaching this point with equal tags means both values are Maintenance,
                        // by elimination.
                        LicenseUpdate.Maintenance maintenance = (LicenseUpdate.Maintenance)this;
                        LicenseUpdate.Maintenance maintenance2 = (LicenseUpdate.Maintenance)obj;
                        IComparer genericComparer = LanguagePrimitives.GenericComparer;
                        MaintenanceInfo item = maintenance.item;
                        MaintenanceInfo item2 = maintenance2.item;
                        return item.CompareTo(item2, genericComparer);
                    }
                    // Tags lie in 0..2, so this difference stays within -2..2 and cannot overflow.
                    return num - num2;
                }
                // A non-null value sorts after null.
                return 1;
            }
            // Null compares equal to null and sorts before any non-null value.
            if (obj == null)
            {
                return 0;
            }
            return -1;
        }
        /// <summary>
        /// The cast throws InvalidCastException when obj is not a LicenseUpdate. A null obj passes
        /// the cast and yields 1 from the typed overload.
        /// </summary>
        public int CompareTo(object obj)
        {
            LicenseUpdate obj2 = (LicenseUpdate)obj;
            return CompareTo(obj2);
        }
        /// <summary>
        /// Follows the same tag-then-payload order as the typed CompareTo. The difference is that
        /// the caller's comparer is handed to the payload instead of GenericComparer, so nested
        /// values are compared under the caller's rules. A non-LicenseUpdate obj makes the cast
        /// throw.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            LicenseUpdate licenseUpdate = (LicenseUpdate)obj;
            if ((object)this != null)
            {
                if (licenseUpdate != null)
                {
                    // Tags are compared first, so payloads of different cases are never compared
                    // with each other.
                    int num = (this is LicenseUpdate.Full) ? 2 : ((this is LicenseUpdate.Software) ? 1 : 0);
                    int num2 = (licenseUpdate is LicenseUpdate.Full) ? 2 : ((licenseUpdate is LicenseUpdate.Software) ? 1 : 0);
                    if (num == num2)
                    {
                        LicenseUpdate licenseUpdate2 = this;
                        if (licenseUpdate2 is LicenseUpdate.Software)
                        {
                            LicenseUpdate.Software software = (LicenseUpdate.Software)this;
                            LicenseUpdate.Software software2 = (LicenseUpdate.Software)licenseUpdate;
                            SoftwareInfo item3 = software.item;
                            SoftwareInfo item4 = software2.item;
                            return item3.CompareTo(item4, comp);
                        }
                        if (licenseUpdate2 is LicenseUpdate.Full)
                        {
                            LicenseUpdate.Full full = (LicenseUpdate.Full)this;
                            LicenseUpdate.Full full2 = (LicenseUpdate.Full)licenseUpdate;
                            FullUpdateInfo item5 = full.item;
                            FullUpdateInfo item6 = full2.item;
                            return item5.CompareTo(item6, comp);
                        }
                        LicenseUpdate.Maintenance maintenance = (LicenseUpdate.Maintenance)this;
                        LicenseUpdate.Maintenance maintenance2 = (LicenseUpdate.Maintenance)licenseUpdate;
                        MaintenanceInfo item = maintenance.item;
                        MaintenanceInfo item2 = maintenance2.item;
                        return item.CompareTo(item2, comp);
                    }
                    return num - num2;
                }
                return 1;
            }
            if (licenseUpdate == null)
            {
                return 0;
            }
            return -1;
        }
        /// <summary>
        /// Mixes the case tag into the payload hash as -1640531527 + (payloadHash + ((tag &lt;&lt;
        /// 6) + (tag &gt;&gt; 2))). Traced through: Maintenance adds 0, Software adds 64 + 0 = 64,
        /// and Full adds 128 + 0 = 128. The effect is that equal payloads in different cases
        /// usually hash differently. The arithmetic is unchecked by default, so it wraps on
        /// overflow instead of throwing.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if ((object)this != null)
            {
                int num = 0;
                LicenseUpdate licenseUpdate = this;
                if (licenseUpdate is LicenseUpdate.Software)
                {
                    LicenseUpdate.Software software = (LicenseUpdate.Software)this;
                    num = 1;
                    // The payload hash uses the same comparer, which keeps hashing consistent with
                    // Equals(object, comp) for that comparer.
                    return -1640531527 + (software.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                }
                if (licenseUpdate is LicenseUpdate.Full)
                {
                    LicenseUpdate.Full full = (LicenseUpdate.Full)this;
                    num = 2;
                    return -1640531527 + (full.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                }
                LicenseUpdate.Maintenance maintenance = (LicenseUpdate.Maintenance)this;
                num = 0;
                return -1640531527 + (maintenance.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            }
            // A null reference hashes to 0.
            return 0;
        }
        /// <summary>
        /// Sealed so that no case class can change hashing. The FSharp.Core generic equality
        /// comparer gives structural hashing of the payload.
        /// </summary>
        public override sealed int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Structural equality: values are equal only when they are the same case and their
        /// payloads are equal under comp. An obj of any other type, or null, fails the as cast and
        /// gives false rather than throwing.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if ((object)this != null)
            {
                LicenseUpdate licenseUpdate = obj as LicenseUpdate;
                if (licenseUpdate != null)
                {
                    // A tag mismatch returns false straight away, so payloads of different types
                    // are never compared.
                    int num = (this is LicenseUpdate.Full) ? 2 : ((this is LicenseUpdate.Software) ? 1 : 0);
                    int num2 = (licenseUpdate is LicenseUpdate.Full) ? 2 : ((licenseUpdate is LicenseUpdate.Software) ? 1 : 0);
                    if (num == num2)
                    {
                        LicenseUpdate licenseUpdate2 = this;
                        if (licenseUpdate2 is LicenseUpdate.Software)
                        {
                            LicenseUpdate.Software software = (LicenseUpdate.Software)this;
                            LicenseUpdate.Software software2 = (LicenseUpdate.Software)licenseUpdate;
                            SoftwareInfo item3 = software.item;
                            SoftwareInfo item4 = software2.item;
                            return item3.Equals(item4, comp);
                        }
                        if (licenseUpdate2 is LicenseUpdate.Full)
                        {
                            LicenseUpdate.Full full = (LicenseUpdate.Full)this;
                            LicenseUpdate.Full full2 = (LicenseUpdate.Full)licenseUpdate;
                            FullUpdateInfo item5 = full.item;
                            FullUpdateInfo item6 = full2.item;
                            return item5.Equals(item6, comp);
                        }
                        LicenseUpdate.Maintenance maintenance = (LicenseUpdate.Maintenance)this;
                        LicenseUpdate.Maintenance maintenance2 = (LicenseUpdate.Maintenance)licenseUpdate;
                        MaintenanceInfo item = maintenance.item;
                        MaintenanceInfo item2 = maintenance2.item;
                        return item.Equals(item2, comp);
                    }
                    return false;
                }
                return false;
            }
            // Only reached for a null receiver, which equals nothing but null.
            return obj == null;
        }

        /// <summary>
        /// Typed equality with the same tag check, but it calls each payload's Equals without a
        /// comparer, unlike the IStructuralEquatable overload above.
        /// </summary>
        public bool Equals(LicenseUpdate obj)
        {
            if ((object)this != null)
            {
                if (obj != null)
                {
                    int num = (this is LicenseUpdate.Full) ? 2 : ((this is LicenseUpdate.Software) ? 1 : 0);
                    int num2 = (obj is LicenseUpdate.Full) ? 2 : ((obj is LicenseUpdate.Software) ? 1 : 0);
                    if (num == num2)
                    {
                        LicenseUpdate licenseUpdate = this;
                        if (licenseUpdate is LicenseUpdate.Software)
                        {
                            LicenseUpdate.Software software = (LicenseUpdate.Software)this;
                            LicenseUpdate.Software software2 = (LicenseUpdate.Software)obj;
                            // Equal tags guarantee that the cast of obj to Software succeeds.
                            return software.item.Equals(software2.item);
                        }
                        if (licenseUpdate is LicenseUpdate.Full)
                        {
                            LicenseUpdate.Full full = (LicenseUpdate.Full)this;
                            LicenseUpdate.Full full2 = (LicenseUpdate.Full)obj;
                            return full.item.Equals(full2.item);
                        }
                        LicenseUpdate.Maintenance maintenance = (LicenseUpdate.Maintenance)this;
                        LicenseUpdate.Maintenance maintenance2 = (LicenseUpdate.Maintenance)obj;
                        return maintenance.item.Equals(maintenance2.item);
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// Sealed, like GetHashCode, so the two stay consistent. Null and non-LicenseUpdate
        /// arguments return false; everything else goes to the typed Equals.
        /// </summary>
        public override sealed bool Equals(object obj)
        {
            LicenseUpdate licenseUpdate = obj as LicenseUpdate;
            if (licenseUpdate != null)
            {
                LicenseUpdate obj2 = licenseUpdate;
                return Equals(obj2);
            }
            return false;
        }

        /// <summary>
        /// Case 0, holding a MaintenanceInfo payload. Its constructor is internal, so outside code
        /// gets instances only through NewMaintenance.
        /// </summary>
        [Serializable]
        [System.Diagnostics.DebuggerTypeProxy(typeof(MaintenanceProxy))]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Maintenance : LicenseUpdate
        {
            /// <summary>
            /// The payload field is internal and readonly so that the base-class comparison and
            /// hashing code can read it directly, and it cannot change after construction. That
            /// keeps hash codes stable.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly MaintenanceInfo item;

            [System.Diagnostics.DebuggerNonUserCode]
            internal Maintenance(MaintenanceInfo item)
            {
                this.item = item;
            }
            /// <summary>
            /// Public read-only access to the payload. The mapping attribute records it as field 0
            /// of case 0.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public MaintenanceInfo Item
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return item; }
            }
        }

        /// <summary>
        /// Case 1, holding a SoftwareInfo payload. Instances come only through NewSoftware.
        /// </summary>
        [Serializable]
        [System.Diagnostics.DebuggerTypeProxy(typeof(SoftwareProxy))]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Software : LicenseUpdate
        {
            /// <summary>
            /// Read directly by the base-class comparison, equality and hashing code. Being
            /// readonly, it stays fixed after construction.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly SoftwareInfo item;

            [System.Diagnostics.DebuggerNonUserCode]
            internal Software(SoftwareInfo item)
            {
                this.item = item;
            }
            /// <summary>
            /// Public read-only access to the payload, recorded as field 0 of case 1.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public SoftwareInfo Item
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return item; }
            }
        }

        /// <summary>
        /// Case 2, holding a FullUpdateInfo payload. Instances come only through NewFull.
        /// </summary>
        [Serializable]
        [System.Diagnostics.DebuggerTypeProxy(typeof(FullProxy))]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Full : LicenseUpdate
        {
            /// <summary>
            /// Read directly by the base-class comparison, equality and hashing code. Being
            /// readonly, it stays fixed after construction.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FullUpdateInfo item;

            [System.Diagnostics.DebuggerNonUserCode]
            internal Full(FullUpdateInfo item)
            {
                this.item = item;
            }
            /// <summary>
            /// Public read-only access to the payload, recorded as field 0 of case 2.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FullUpdateInfo Item
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return item; }
            }
        }

        /// <summary>
        /// Debugger view for a Maintenance value, named by the case's DebuggerTypeProxy attribute.
        /// It shows only the payload, through Item.
        /// </summary>
        [global::System.Runtime.CompilerServices.CompilerGenerated]
        internal class MaintenanceProxy
        {
            /// <summary>
            /// Hidden from the debugger so that the proxy shows Item and not the wrapped case
            /// object.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal LicenseUpdate.Maintenance _obj;

            [System.Diagnostics.DebuggerNonUserCode]
            public MaintenanceProxy(LicenseUpdate.Maintenance obj)
            {
                _obj = obj;
            }
            /// <summary>
            /// Reads the case's internal field directly, so it returns the same reference as
            /// Maintenance.Item.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public MaintenanceInfo Item
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return _obj.item; }
            }
        }

        /// <summary>
        /// Debugger view for a Software value, wired up through that case's DebuggerTypeProxy
        /// attribute. It exposes only the payload.
        /// </summary>
        [global::System.Runtime.CompilerServices.CompilerGenerated]
        internal class SoftwareProxy
        {
            /// <summary>
            /// Hidden so that the debugger lists only Item.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal LicenseUpdate.Software _obj;

            [System.Diagnostics.DebuggerNonUserCode]
            public SoftwareProxy(LicenseUpdate.Software obj)
            {
                _obj = obj;
            }
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public SoftwareInfo Item
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return _obj.item; }
            }
        }

        /// <summary>
        /// Debugger view for a Full value, wired up through that case's DebuggerTypeProxy
        /// attribute. It exposes only the payload.
        /// </summary>
        [global::System.Runtime.CompilerServices.CompilerGenerated]
        internal class FullProxy
        {
            /// <summary>
            /// Hidden so that the debugger lists only Item.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal LicenseUpdate.Full _obj;

            [System.Diagnostics.DebuggerNonUserCode]
            public FullProxy(LicenseUpdate.Full obj)
            {
                _obj = obj;
            }
            /// <summary>
            /// Returns the wrapped case's internal payload field, the same reference as Full.Item.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FullUpdateInfo Item
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return _obj.item; }
            }
        }
    }
}

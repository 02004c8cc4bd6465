/*
 * Describes one protected region of an exception table: a try range, a handler range, an optional
 * filter start and type index, plus the clause kind and filter kind that decide which exceptions
 * it catches. Callers build a region through the constructor or the setters, then ask Matches
 * whether a thrown exception is caught, passing the table of runtime handles that typeIndex points
 * into. Equality, hashing and deconstruction all cover the same eight fields, so two regions
 * compare equal only when every field matches.
 */
namespace ExceptionHandling
{
    using Filtering;
    using Handling;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Text.Formatting;

    [Description("~A17C0D2E/99023F7E1179B0C9")]
    internal struct ExceptionRegion : IEquatable<ExceptionRegion>
    {
        private int tryStart;
        private ClauseKind kind;
        private ExceptionFilterKind filterKind;
        private int tryEnd;
        private int handlerStart;
        private int handlerEnd;
        private int filterStart;
        private int typeIndex;

        /// <summary>
        /// handlerEnd, filterStart and typeIndex default to -1 when omitted; with typeIndex left at
        /// -1 the TypeHandle filter in Matches can never match, because its unsigned bounds check
        /// rejects the index.
        /// </summary>
        public ExceptionRegion(int tryStart, ClauseKind kind, ExceptionFilterKind filterKind, int tryEnd, int handlerStart, int handlerEnd = -1, int filterStart = -1, int typeIndex = -1)
        {
            this.tryStart = tryStart;
            this.kind = kind;
            this.filterKind = filterKind;
            this.tryEnd = tryEnd;
            this.handlerStart = handlerStart;
            this.handlerEnd = handlerEnd;
            this.filterStart = filterStart;
            this.typeIndex = typeIndex;
        }

        public int GetTryStart()
        {
            return this.tryStart;
        }

        public void SetTryStart(int value)
        {
            this.tryStart = value;
        }

        public ClauseKind GetKind()
        {
            return this.kind;
        }

        public void SetKind(ClauseKind value)
        {
            this.kind = value;
        }

        public ExceptionFilterKind GetFilterKind()
        {
            return this.filterKind;
        }

        public void SetFilterKind(ExceptionFilterKind value)
        {
            this.filterKind = value;
        }

        public int GetTryEnd()
        {
            return this.tryEnd;
        }

        public void SetTryEnd(int value)
        {
            this.tryEnd = value;
        }

        public int GetHandlerStart()
        {
            return this.handlerStart;
        }

        public void SetHandlerStart(int value)
        {
            this.handlerStart = value;
        }

        public int GetHandlerEnd()
        {
            return this.handlerEnd;
        }

        public void SetHandlerEnd(int value)
        {
            this.handlerEnd = value;
        }

        public int GetFilterStart()
        {
            return this.filterStart;
        }

        public void SetFilterStart(int value)
        {
            this.filterStart = value;
        }

        public int GetTypeIndex()
        {
            return this.typeIndex;
        }

        public void SetTypeIndex(int value)
        {
            this.typeIndex = value;
        }

        internal bool Matches(Exception exception, object[] runtimeHandles)
        {
            // Only Catch clauses are tested against the exception; any other clause kind returns
            // false without looking at the filter kind or the handle table.
            bool matches = this.GetKind() == ClauseKind.Catch;
            if (matches)
            {
                bool result;
                ExceptionFilterKind filter = this.GetFilterKind();
                // Each filter is an is-test, so subclasses match too: Arithmetic also catches
                // DivideByZeroException and OverflowException, and SystemException catches both. A
                // null exception fails every is-test.
                switch (filter)
                {
                    case ExceptionFilterKind.DivideByZero:
                        result = exception is DivideByZeroException;
                        break;
                    case ExceptionFilterKind.Arithmetic:
                        result = exception is ArithmeticException;
                        break;
                    case ExceptionFilterKind.SystemException:
                        result = exception is SystemException;
                        break;
                    case ExceptionFilterKind.TypeHandle:
                        // Casting to uint folds the negative check into the upper bound: the
                        // default -1 becomes 4294967295, which is never below the array length, so
                        // unset or out-of-range indexes give false instead of throwing.
                        // runtimeHandles is read only in this case, so it must be non-null
                        // whenever the filter kind is TypeHandle.
                        bool typeMatches = (uint)this.GetTypeIndex() < (uint)runtimeHandles.Length;
                        if (typeMatches)
                        {
                            object handle = runtimeHandles[this.GetTypeIndex()];
                            // Table entries may be Type objects or boxed RuntimeTypeHandle values;
                            // anything else, including a null entry, gives no match.
                            if (handle is Type type)
                            {
                                typeMatches = type.IsInstanceOfType(exception);
                            }
                            else if (handle is RuntimeTypeHandle typeHandle)
                            {
                                Type resolved = Type.GetTypeFromHandle(typeHandle);
                                // GetTypeFromHandle returns null for an empty handle, so the null
                                // check has to come before the instance test.
                                typeMatches = resolved != null && resolved.IsInstanceOfType(exception);
                            }
                            else
                            {
                                typeMatches = false;
                            }
                        }

                        result = typeMatches;
                        break;
                    case ExceptionFilterKind.Overflow:
                        result = exception is OverflowException;
                        break;
                    case ExceptionFilterKind.ArgumentOutOfRange:
                        result = exception is ArgumentOutOfRangeException;
                        break;
                    case ExceptionFilterKind.All:
                        // All catches any exception, even a null one, since no type test is
                        // applied.
                        result = true;
                        break;
                    default:
                        // Filter kinds not listed above never match.
                        result = false;
                        break;
                }

                matches = result;
            }

            return matches;
        }

        public override string ToString()
        {
            return IntFormatter.FSwu2l1HUPA(30224);
        }

        public static bool operator !=(ExceptionRegion left, ExceptionRegion right)
        {
            return !(left == right);
        }

        public static bool operator ==(ExceptionRegion left, ExceptionRegion right)
        {
            return left.Equals(right);
        }

        public override int GetHashCode()
        {
            // Folds the eight fields in the same order Equals compares them, multiplying by a
            // fixed constant between steps, so regions that are equal under Equals always produce
            // the same hash.
            return ((((((EqualityComparer<int>.Default.GetHashCode(this.tryStart) * -1521134295 + EqualityComparer<ClauseKind>.Default.GetHashCode(this.kind)) * -1521134295 + EqualityComparer<ExceptionFilterKind>.Default.GetHashCode(this.filterKind)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(this.tryEnd)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(this.handlerStart)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(this.handlerEnd)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(this.filterStart)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(this.typeIndex);
        }

        public override bool Equals(object obj)
        {
            // Only a boxed ExceptionRegion is compared field by field; null or any other type
            // returns false.
            if (obj is ExceptionRegion)
            {
                return this.Equals((ExceptionRegion)obj);
            }

            return false;
        }

        public bool Equals(ExceptionRegion other)
        {
            if (EqualityComparer<int>.Default.Equals(this.tryStart, other.tryStart) && EqualityComparer<ClauseKind>.Default.Equals(this.kind, other.kind) && EqualityComparer<ExceptionFilterKind>.Default.Equals(this.filterKind, other.filterKind) && EqualityComparer<int>.Default.Equals(this.tryEnd, other.tryEnd) && EqualityComparer<int>.Default.Equals(this.handlerStart, other.handlerStart) && EqualityComparer<int>.Default.Equals(this.handlerEnd, other.handlerEnd) && EqualityComparer<int>.Default.Equals(this.filterStart, other.filterStart))
            {
                return EqualityComparer<int>.Default.Equals(this.typeIndex, other.typeIndex);
            }

            return false;
        }

        /// <summary>
        /// Outputs follow the constructor's parameter order, so a deconstructed region can be
        /// passed straight back to the constructor to rebuild an equal value.
        /// </summary>
        public void Deconstruct(out int tryStart, out ClauseKind kind, out ExceptionFilterKind filterKind, out int tryEnd, out int handlerStart, out int handlerEnd, out int filterStart, out int typeIndex)
        {
            tryStart = this.GetTryStart();
            kind = this.GetKind();
            filterKind = this.GetFilterKind();
            tryEnd = this.GetTryEnd();
            handlerStart = this.GetHandlerStart();
            handlerEnd = this.GetHandlerEnd();
            filterStart = this.GetFilterStart();
            typeIndex = this.GetTypeIndex();
        }
    }
}

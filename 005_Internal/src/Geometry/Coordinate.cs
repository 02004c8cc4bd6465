/*
 * Holds an offset, a length and a tag as a mutable value with getters and setters, and derives an
 * end position from offset plus length. Equality, hashing and deconstruction use all three fields,
 * so two coordinates with the same span but different tags are unequal.
 */
namespace Geometry
{
    using ExceptionHandling;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Text.Formatting;

    [Description("~A17C0D2E/FC8FFF9387DC9579")]
    internal struct Coordinate : IEquatable<Coordinate>
    {
        private int offset;
        private int length;
        private int tag;

        public Coordinate(int offset, int length, int tag)
        {
            this.offset = offset;
            this.length = length;
            this.tag = tag;
        }

        public int GetOffset()
        {
            return this.offset;
        }

        public void SetOffset(int value)
        {
            this.offset = value;
        }

        public int GetLength()
        {
            return this.length;
        }

        public void SetLength(int value)
        {
            this.length = value;
        }

        public int GetTag()
        {
            return this.tag;
        }

        public void SetTag(int value)
        {
            this.tag = value;
        }

        internal int ComputeEnd()
        {
            // Checked addition throws OverflowException instead of wrapping: offset int.MaxValue
            // with length 1 throws, while offset 10 with length 5 returns 15. A negative length is
            // not rejected, so the result can lie before the offset.
            return checked(this.GetOffset() + this.GetLength());
        }

        public override string ToString()
        {
            return IntFormatter.FSwu2l1HUPA(30225);
        }

        public static bool operator !=(Coordinate left, Coordinate right)
        {
            return !(left == right);
        }

        public static bool operator ==(Coordinate left, Coordinate right)
        {
            return left.Equals(right);
        }

        public override int GetHashCode()
        {
            // Combines the fields in the order Equals checks them, so equal coordinates always
            // share a hash.
            return (EqualityComparer<int>.Default.GetHashCode(this.offset) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(this.length)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(this.tag);
        }

        public override bool Equals(object obj)
        {
            // Only a boxed Coordinate is compared; null or any other type returns false.
            if (obj is Coordinate)
            {
                return this.Equals((Coordinate)obj);
            }

            return false;
        }

        public bool Equals(Coordinate other)
        {
            if (EqualityComparer<int>.Default.Equals(this.offset, other.offset) && EqualityComparer<int>.Default.Equals(this.length, other.length))
            {
                return EqualityComparer<int>.Default.Equals(this.tag, other.tag);
            }

            return false;
        }

        /// <summary>
        /// Outputs follow the constructor's parameter order, allowing a round trip through the
        /// constructor.
        /// </summary>
        public void Deconstruct(out int offset, out int length, out int tag)
        {
            offset = this.GetOffset();
            length = this.GetLength();
            tag = this.GetTag();
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using Text.Formatting;


namespace StateModel
{
    [Description(@"~A17C0D2E/D73E0921964264C0")]
    internal struct ChunkState : IEquatable<ChunkState>
    {
        /// <summary>
        /// ChunkState is a mutable struct: a setter called on a copy, such as a value read from a
        /// list or through a readonly field, changes only that copy.
        /// </summary>
        private OperandKind source;

        private int position;

        private PrimitiveKind node;

        private bool isComplete;

        private object payload;

        private int depth;

        private int index;

        private object tag;

        /// <summary>
        /// A depth or index of -1 is the default when no value is passed.
        /// </summary>
        public ChunkState(OperandKind source, int position, PrimitiveKind node, bool isComplete = false, object payload = null, int depth = -1, int index = -1, object tag = null)
        {
            // Runs on every construction through this constructor, before any field is set;
            // default(ChunkState) skips it and has depth and index 0, not -1.
            Bootstrap.Initializer.EnsureLoaded();
            this.source = source;
            this.position = position;
            this.node = node;
            this.isComplete = isComplete;
            this.payload = payload;
            this.depth = depth;
            this.index = index;
            this.tag = tag;
        }

        public OperandKind GetSource()
        {
            return source;
        }

        public void SetSource(OperandKind value)
        {
            source = value;
        }

        public int GetPosition()
        {
            return position;
        }

        public void SetPosition(int value)
        {
            position = value;
        }

        public PrimitiveKind GetNode()
        {
            return node;
        }

        public void SetNode(PrimitiveKind value)
        {
            node = value;
        }

        public bool GetIsComplete()
        {
            return isComplete;
        }

        public void SetIsComplete(bool value)
        {
            isComplete = value;
        }

        public object GetPayload()
        {
            return payload;
        }

        public void SetPayload(object value)
        {
            payload = value;
        }

        public int GetDepth()
        {
            return depth;
        }

        public void SetDepth(int value)
        {
            depth = value;
        }

        public int GetIndex()
        {
            return index;
        }

        public void SetIndex(int value)
        {
            index = value;
        }

        public object GetTag()
        {
            return tag;
        }

        public void SetTag(object value)
        {
            tag = value;
        }

        public override string ToString()
        {
            // The text depends on no field, so states that differ print alike.
            return IntFormatter.GetString(30227);
        }

        /// <summary>
        /// Always returns false, so it adds no members to any output.
        /// </summary>
        private bool PrintMembers(StringBuilder builder)
        {
            return false;
        }

        /// <summary>
        /// Defined as the negation of ==, so the two operators cannot disagree.
        /// </summary>
        public static bool operator !=(ChunkState left, ChunkState right)
        {
            return !(left == right);
        }

        public static bool operator ==(ChunkState left, ChunkState right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Must combine the same eight fields that Equals compares, so that equal states hash
        /// equally. Payload and tag use their own Equals and GetHashCode.
        /// </summary>
        public override int GetHashCode()
        {
            // EqualityComparer.Default maps a null payload or tag to 0, so a default state hashes
            // without throwing. The multiply-and-add wraps on overflow unless the build checks
            // arithmetic.
            return ((((((EqualityComparer<OperandKind>.Default.GetHashCode(source) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(position)) * -1521134295 + EqualityComparer<PrimitiveKind>.Default.GetHashCode(node)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(isComplete)) * -1521134295 + EqualityComparer<object>.Default.GetHashCode(payload)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(depth)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(index)) * -1521134295 + EqualityComparer<object>.Default.GetHashCode(tag);
        }

        public override bool Equals(object obj)
        {
            // Only a boxed ChunkState can match; null or any other type gives false.
            return obj is ChunkState other && Equals(other);
        }

        public bool Equals(ChunkState other)
        {
            // Payload and tag are compared with object.Equals, so reference types without an
            // override only match when they are the same instance.
            if (EqualityComparer<OperandKind>.Default.Equals(source, other.source) && EqualityComparer<int>.Default.Equals(position, other.position) && EqualityComparer<PrimitiveKind>.Default.Equals(node, other.node) && EqualityComparer<bool>.Default.Equals(isComplete, other.isComplete) && EqualityComparer<object>.Default.Equals(payload, other.payload) && EqualityComparer<int>.Default.Equals(depth, other.depth) && EqualityComparer<int>.Default.Equals(index, other.index))
            {
                return EqualityComparer<object>.Default.Equals(tag, other.tag);
            }
            return false;
        }

        /// <summary>
        /// The out parameters follow the constructor's order, so passing the deconstructed values
        /// back rebuilds an equal state.
        /// </summary>
        public void Deconstruct(out OperandKind source, out int position, out PrimitiveKind node, out bool isComplete, out object payload, out int depth, out int index, out object tag)
        {
            source = GetSource();
            position = GetPosition();
            node = GetNode();
            isComplete = GetIsComplete();
            payload = GetPayload();
            depth = GetDepth();
            index = GetIndex();
            tag = GetTag();
        }
    }
}

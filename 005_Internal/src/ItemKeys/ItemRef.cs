/*
 * A mutable value key of an int code, an ItemKind and an ItemFlags, with value equality over all
 * three fields so it can act as a dictionary or set key. The equality operators, both Equals
 * overloads and GetHashCode agree field by field. Deconstruct returns the fields in constructor
 * order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ItemKeys
{
    [Description("~A17C0D2E/C280000BB2F93186")]
    internal struct ItemRef : IEquatable<ItemRef>
    {
        private int code;
        private O6FrInnu4y2EaP1wPqXw.ItemKind kind;
        private bDTPllnWVfR6MZBy43Dm.ItemFlags mode;

        /// <summary>
        /// When mode is omitted it defaults to ItemFlags value 11, so a ref built without it equals
        /// one built with an explicit mode only if that mode is also 11.
        /// </summary>
        public ItemRef(int code, O6FrInnu4y2EaP1wPqXw.ItemKind kind, bDTPllnWVfR6MZBy43Dm.ItemFlags mode = (bDTPllnWVfR6MZBy43Dm.ItemFlags)11)
        {
            this.code = code;
            this.kind = kind;
            this.mode = mode;
        }

        public int GetCode()
        {
            return code;
        }

        /// <summary>
        /// Every setter changes the hash, but a copy already stored as a key keeps its old fields,
        /// because a struct is copied when passed in.
        /// </summary>
        public void SetCode(int value)
        {
            code = value;
        }

        public O6FrInnu4y2EaP1wPqXw.ItemKind GetKind()
        {
            return kind;
        }

        public void SetKind(O6FrInnu4y2EaP1wPqXw.ItemKind value)
        {
            kind = value;
        }

        public bDTPllnWVfR6MZBy43Dm.ItemFlags GetMode()
        {
            return mode;
        }

        public void SetMode(bDTPllnWVfR6MZBy43Dm.ItemFlags value)
        {
            mode = value;
        }

        public override string ToString()
        {
            // Returns the lookup text for id 30230, and none of the fields enter the result.
            return Localization.StringLookup.Get(30230);
        }

        public static bool operator !=(ItemRef left, ItemRef right)
        {
            return !(left == right);
        }

        public static bool operator ==(ItemRef left, ItemRef right)
        {
            return left.Equals(right);
        }

        public override int GetHashCode()
        {
            // Folds code, kind and then mode as (h * -1521134295) + next, so swapping field values
            // usually changes the hash.
            return (((EqualityComparer<int>.Default.GetHashCode(code) * -1521134295) + EqualityComparer<O6FrInnu4y2EaP1wPqXw.ItemKind>.Default.GetHashCode(kind)) * -1521134295) + EqualityComparer<bDTPllnWVfR6MZBy43Dm.ItemFlags>.Default.GetHashCode(mode);
        }

        public override bool Equals(object obj)
        {
            if (obj is ItemRef)
            {
                return Equals((ItemRef)obj);
            }
            return false;
        }

        public bool Equals(ItemRef other)
        {
            if (EqualityComparer<int>.Default.Equals(code, other.code) && EqualityComparer<O6FrInnu4y2EaP1wPqXw.ItemKind>.Default.Equals(kind, other.kind))
            {
                return EqualityComparer<bDTPllnWVfR6MZBy43Dm.ItemFlags>.Default.Equals(mode, other.mode);
            }
            return false;
        }

        public void Deconstruct(out int code, out O6FrInnu4y2EaP1wPqXw.ItemKind kind, out bDTPllnWVfR6MZBy43Dm.ItemFlags mode)
        {
            code = GetCode();
            kind = GetKind();
            mode = GetMode();
        }
    }
}

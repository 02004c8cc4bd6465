/*
 * A mutable value type that holds an operand count, an operand kind and an address mode, compared
 * by value. Equality, the == and != operators and the hash all use the same three fields, and
 * Deconstruct returns them in constructor order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Operands;

/// <summary>
/// As a struct it is copied on assignment, so calling a setter on a copy leaves the original
/// unchanged.
/// </summary>
[Description("~A17C0D2E/C280000BB2F93186")] internal struct OperandDescriptor : IEquatable<OperandDescriptor>
{
    private int count;

    private Registers.OperandKind kind;

    private Modes.AddressMode mode;

    public OperandDescriptor(int count, Registers.OperandKind kind, Modes.AddressMode mode = Modes.AddressMode.Default)
    {
	this.count = count;
	this.kind = kind;
	this.mode = mode;
    }

    public int GetCount()
    {
	return count;
    }

    public void SetCount(int value)
    {
	count = value;
    }

    public Registers.OperandKind GetKind()
    {
	return kind;
    }

    public void SetKind(Registers.OperandKind value)
    {
	kind = value;
    }

    public Modes.AddressMode GetMode()
    {
	return mode;
    }

    public void SetMode(Modes.AddressMode value)
    {
	mode = value;
    }

    public override string ToString()
    {
	// The text comes from a fixed number and does not include any of the fields.
	return App.Text.NumberText.FormatInt(30230);
    }

    public static bool operator !=(OperandDescriptor left, OperandDescriptor right)
    {
	return !(left == right);
    }

    public static bool operator ==(OperandDescriptor left, OperandDescriptor right)
    {
	return left.Equals(right);
    }

    public override int GetHashCode()
    {
	// Combines the three field hashes by multiplying with -1521134295 and adding, so equal
	// descriptors always hash alike.
	return (EqualityComparer<int>.Default.GetHashCode(count) * -1521134295 + EqualityComparer<Registers.OperandKind>.Default.GetHashCode(kind)) * -1521134295 + EqualityComparer<Modes.AddressMode>.Default.GetHashCode(mode);
    }

    public override bool Equals(object obj)
    {
	if (!(obj is OperandDescriptor other))
	{
	    return false;
	}
	return Equals(other);
    }

    public bool Equals(OperandDescriptor other)
    {
	if (EqualityComparer<int>.Default.Equals(count, other.count) && EqualityComparer<Registers.OperandKind>.Default.Equals(kind, other.kind))
	{
	    return EqualityComparer<Modes.AddressMode>.Default.Equals(mode, other.mode);
	}
	return false;
    }

    /// <summary>
    /// Returns the fields in the constructor's parameter order.
    /// </summary>
    public void Deconstruct(out int count, out Registers.OperandKind kind, out Modes.AddressMode mode)
    {
	count = GetCount();
	kind = GetKind();
	mode = GetMode();
    }
}

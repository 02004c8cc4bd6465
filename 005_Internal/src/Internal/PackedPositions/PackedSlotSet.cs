using System;
using System.Text;

namespace Internal.PackedPositions;

/// <summary>
/// A bit-packed set of up to 30 slot values.
/// Each slot value is 5 bits wide; twelve slots are stored per 64-bit word across three words.
/// </summary>
[System.ComponentModel.Description("~A17C0D2E/01827D44400667C2")]
internal struct PackedSlotSet : IEquatable<PackedSlotSet>
{
    private ulong firstWord;
    
    private ulong secondWord;
    
    private ulong thirdWord;
    
    private int row;
    
    private int column;
    
    /// <summary>
    /// Constructs a pointer set from raw components.
    /// </summary>
    public PackedSlotSet(ulong first, ulong second, ulong third, int rowValue, int columnValue)
    {
        firstWord = first;
        secondWord = second;
        thirdWord = third;
        row = rowValue;
        column = columnValue;
    }
    
    /// <summary>
    /// Lower packed lane.
    /// </summary>
    public ulong GetFirstWord() { return firstWord; }
    public void SetFirstWord(ulong value) { firstWord = value; }
    
    /// <summary>
    /// Middle packed lane.
    /// </summary>
    public ulong GetSecondWord() { return secondWord; }
    public void SetSecondWord(ulong value) { secondWord = value; }
    
    /// <summary>
    /// Upper packed lane.
    /// </summary>
    public ulong GetThirdWord() { return thirdWord; }
    public void SetThirdWord(ulong value) { thirdWord = value; }
    
    /// <summary>
    /// One-based row position.
    /// </summary>
    public int GetRow() { return row; }
    public void SetRow(int value) { row = value; }
    
    /// <summary>
    /// One-based column position.
    /// </summary>
    public int GetColumn() { return column; }
    public void SetColumn(int value) { column = value; }
    
    /// <summary>
    /// Returns a new instance with the element at slot <paramref name="slot"/> replaced by <paramref name="value"/>;
    /// both must be below thirty.
    /// </summary>
    internal PackedSlotSet WithSlot(int slot, int value)
    {
        // The unsigned casts turn negative slot or value numbers into huge values, so one
        // comparison rejects both ends of the range.
        if ((uint)slot >= 30u || (uint)value >= 30u)
        {
            throw new ArgumentOutOfRangeException(Text.Formatting.IntFormatter.Format(30163));
        }
        
        // Slots 0-11 go to the first word, 12-23 to the second and 24-29 to the third; slot 13
        // lands in the second word at shift 5, bits 5 to 9.
        int word = slot / 12;
        int shift = (slot % 12) * 5;
        // Twelve 5-bit fields use bits 0 to 59, so the top four bits of each word are never
        // written here.
        ulong mask = (ulong)31 << shift;
        ulong bits = (ulong)value << shift;
        
        return word switch
        {
            0 => new PackedSlotSet(GetFirstWord() & ~mask | bits, GetSecondWord(), GetThirdWord(), GetRow(), GetColumn()),
            1 => new PackedSlotSet(GetFirstWord(), GetSecondWord() & ~mask | bits, GetThirdWord(), GetRow(), GetColumn()),
            _ => new PackedSlotSet(GetFirstWord(), GetSecondWord(), GetThirdWord() & ~mask | bits, GetRow(), GetColumn())
        };
    }
    
    /// <summary>
    /// Retrieves the 5-bit value at slot <paramref name="slot"/>, which must be below thirty.
    /// </summary>
    public int GetSlot(int slot)
    {
        if ((uint)slot >= 30u)
        {
            throw new ArgumentOutOfRangeException(Text.Formatting.IntFormatter.Format(30163));
        }
        
        int shift = (slot % 12) * 5;
        // Any slot from 24 up reads the third word; the range check above keeps that to slots
        // 24-29.
        ulong word = (slot / 12) switch
        {
            0 => GetFirstWord(),
            1 => GetSecondWord(),
            _ => GetThirdWord()
        };
        return (int)((word >> shift) & 31);
    }
    
    /// <summary>
    /// Returns a new instance whose row and column are set to <paramref name="rowIndex"/> + 1 and
    /// <paramref name="columnIndex"/> + 1; the row index must be below thirty and the column index non-negative.
    /// </summary>
    internal PackedSlotSet WithIncrementedPosition(int rowIndex, int columnIndex)
    {
        if ((uint)rowIndex >= 30u || columnIndex < 0)
        {
            throw new ArgumentOutOfRangeException(Text.Formatting.IntFormatter.Format(30163));
        }
        
        // Row and column are stored one-based, so a default instance has row and column zero, and
        // the zero-based getters return -1 for it.
        return new PackedSlotSet(GetFirstWord(), GetSecondWord(), GetThirdWord(), rowIndex + 1, columnIndex + 1);
    }
    
    /// <summary>
    /// Zero-based row.
    /// </summary>
    [System.ComponentModel.Description("~B84F16D3/2D7A04C19E58B63F")]
    public int GetZeroBasedRow() { return GetRow() - 1; }
    
    /// <summary>
    /// Zero-based column.
    /// </summary>
    [System.ComponentModel.Description("~B84F16D3/7C139A5E40D826BF")]
    public int GetZeroBasedColumn() { return GetColumn() - 1; }
    
    /// <summary>
    /// Returns a string form of the packed pointer set.
    /// </summary>
    public override string ToString()
    {
        return Text.Formatting.IntFormatter.Format(30222);
    }
    
    private bool PrintMembers(StringBuilder builder) { return false; }
    public static bool operator !=(PackedSlotSet left, PackedSlotSet right) { return !(left == right); }
    public static bool operator ==(PackedSlotSet left, PackedSlotSet right) { return left.Equals(right); }
    
    /// <summary>
    /// Every field takes part in the hash, matching Equals, so equal sets always hash alike.
    /// </summary>
    public override int GetHashCode() { return ((((System.Collections.Generic.EqualityComparer<ulong>.Default.GetHashCode(firstWord) * -1521134295 + System.Collections.Generic.EqualityComparer<ulong>.Default.GetHashCode(secondWord)) * -1521134295 + System.Collections.Generic.EqualityComparer<ulong>.Default.GetHashCode(thirdWord)) * -1521134295 + System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(row)) * -1521134295) + System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(column); }
    
    public override bool Equals(object? obj) { if (obj is PackedSlotSet other) { return Equals(other); } return false; }
    
    public bool Equals(PackedSlotSet other)
    {
        // Two sets are equal only when all three words, the row and the column match.
        if (System.Collections.Generic.EqualityComparer<ulong>.Default.Equals(firstWord, other.firstWord) && System.Collections.Generic.EqualityComparer<ulong>.Default.Equals(secondWord, other.secondWord) && System.Collections.Generic.EqualityComparer<ulong>.Default.Equals(thirdWord, other.thirdWord) && System.Collections.Generic.EqualityComparer<int>.Default.Equals(row, other.row))
        {
            return System.Collections.Generic.EqualityComparer<int>.Default.Equals(column, other.column);
        }
        return false;
    }
    
    /// <summary>
    /// Deconstructs the packed pointer set into its raw lanes.
    /// </summary>
    public void Deconstruct(out ulong first, out ulong second, out ulong third, out int rowValue, out int columnValue)
    {
        first = GetFirstWord();
        second = GetSecondWord();
        third = GetThirdWord();
        rowValue = GetRow();
        columnValue = GetColumn();
    }
}

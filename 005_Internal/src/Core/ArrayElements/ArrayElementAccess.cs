/*
 * Reads and writes single elements of an untyped Array through one long value, with the conversion
 * chosen by PrimitiveKind. Reading unwraps an enum element to its underlying integer, then
 * converts it for the kind; Single and Double come back as the raw bits of a double. Writing picks
 * the storage type from the array's element type, using the underlying type for enums. It narrows
 * or reinterprets the long to that type, wraps it back into the enum if needed, and stores it. It
 * then returns the long normalized for the kind by NormalizeStackValue, whatever the array held.
 */
using System;
using System.ComponentModel;
using Text.Formatting;

namespace Core.ArrayElements
{
	[Description("~A17C0D2E/B7D8C37D873DA31D")]
	internal static class ArrayElementAccess
	{
		internal static long ReadElementAsLong( Array array, int index, PrimitiveKind kind )
		{
			// A null element is rejected here, before GetType could be called on it.
			object value = array.GetValue( index )
				?? throw new NullReferenceException();
			Type type = value.GetType();
			// Unwrapping the enum matters for IntPtr and UIntPtr, which unbox directly and would
			// fail on a boxed enum.
			if (type.IsEnum)
				value = Convert.ChangeType( value, Enum.GetUnderlyingType( type ) );

			// Convert calls throw OverflowException when the value does not fit the kind, while
			// UInt32 and UInt64 are reinterpreted; for example, uint 0xFFFFFFFF becomes -1.
			return kind switch
			{
				PrimitiveKind.SByte => Convert.ToSByte(value),
				PrimitiveKind.Int64 => Convert.ToInt64(value),
				PrimitiveKind.IntPtr => (long)(nint)value,
				PrimitiveKind.Char => Convert.ToChar(value),
				PrimitiveKind.Int16 => Convert.ToInt16(value),
				PrimitiveKind.UInt64 => (long)Convert.ToUInt64(value),
				PrimitiveKind.UInt32 => (int)Convert.ToUInt32(value),
				PrimitiveKind.Single => BitConverter.DoubleToInt64Bits(Convert.ToSingle(value)),
				PrimitiveKind.UIntPtr => (long)(nuint)value,
				PrimitiveKind.Int32 => Convert.ToInt32(value),
				PrimitiveKind.Boolean => Convert.ToBoolean(value) ? 1 : 0,
				PrimitiveKind.Double => BitConverter.DoubleToInt64Bits(Convert.ToDouble(value)),
				PrimitiveKind.UInt16 => Convert.ToUInt16(value),
				PrimitiveKind.Byte => Convert.ToByte(value),
				_ => throw new InvalidProgramException( IntFormatter.FSwu2l1HUPA( 30037 ) )
			};
		}

		internal static long WriteElementFromLong( Array array, int index, long value, PrimitiveKind kind )
		{
			Type elementType = array.GetType().GetElementType()
				?? throw new InvalidProgramException( IntFormatter.FSwu2l1HUPA( 30018 ) );
			Type storageType = elementType.IsEnum ? Enum.GetUnderlyingType( elementType ) : elementType;

			// Casts keep only the low bits, so writing 300 into a byte array stores 44.
			object boxed = storageType == typeof( sbyte ) ? (object)(sbyte)value
				: storageType == typeof( byte ) ? (object)(byte)value
				: storageType == typeof( short ) ? (object)(short)value
				: storageType == typeof( ushort ) ? (object)(ushort)value
				: storageType == typeof( int ) ? (object)(int)value
				: storageType == typeof( uint ) ? (object)(uint)value
				: storageType == typeof( long ) ? (object)value
				: storageType == typeof( ulong ) ? (object)(ulong)value
				: storageType == typeof( float ) ? (object)((float)BitConverter.Int64BitsToDouble(value))
				: storageType == typeof( double ) ? (object)BitConverter.Int64BitsToDouble(value)
				: storageType == typeof( bool ) ? (object)((byte)value != 0)
				: storageType == typeof( char ) ? (object)(char)value
				: storageType == typeof( nint ) ? (object)(nint)value
				: storageType == typeof( nuint ) ? (object)(nuint)value
				: throw new InvalidProgramException( IntFormatter.FSwu2l1HUPA( 30035 ) );

			// Enum.ToObject rewraps the primitive so SetValue accepts it for an enum-typed array.
			object stored = elementType.IsEnum ? Enum.ToObject( elementType, boxed ) : boxed;
			array.SetValue( stored, index );
			return NormalizeStackValue( value, kind );
		}

		/// <summary>
		/// Sign- or zero-extends the low bits for the kind. For example, Byte turns 0x1FF into 255,
		/// SByte turns 0xFF into -1, and UInt32 turns 0xFFFFFFFF into -1; other kinds pass through
		/// unchanged.
		/// </summary>
		private static long NormalizeStackValue( long value, PrimitiveKind kind )
		{
			return kind switch
			{
				PrimitiveKind.SByte => (sbyte)value,
				PrimitiveKind.Char => (ushort)value,
				PrimitiveKind.Int16 => (short)value,
				PrimitiveKind.UInt32 => (int)(uint)value,
				PrimitiveKind.Int32 => (int)value,
				PrimitiveKind.Boolean => (byte)value != 0 ? 1 : 0,
				PrimitiveKind.UInt16 => (ushort)value,
				PrimitiveKind.Byte => (byte)value,
				_ => value
			};
		}
	}
}

/*
 * Reads and writes single elements of any array through a shared long form, with an AddressMode
 * choosing how the value is encoded. Reading boxes the element, turns an enum into its underlying
 * number and converts it for the mode. Writing narrows the long to the array's real element type,
 * rebuilds enums, stores the value and returns the long normalised for the mode. Floating-point
 * values travel as the bit pattern of a double both ways, so a value written by one path reads
 * back through the other.
 */
using System;
using System.ComponentModel;
using Modes;
using App.Text;

namespace Reflection.ArrayElements;

[Description("~A17C0D2E/B7D8C37D873DA31D")]
internal static class ArrayElementAccessor
{
	internal static long ReadArrayElementAsLong(Array array, int index, AddressMode mode)
	{
		object value = array.GetValue(index);
		// A null element, such as an empty slot in an object array, throws NullReferenceException
		// instead of being converted.
		if (value == null)
		{
			throw new NullReferenceException();
		}
		object obj = value;
		Type type = obj.GetType();
		// An enum is switched to its underlying integer so that the Convert calls and unboxing
		// casts below see a plain number.
		if (type.IsEnum)
		{
			obj = Convert.ChangeType(obj, Enum.GetUnderlyingType(type));
		}
		// Unsigned narrow modes zero-extend and signed ones sign-extend, but UInt32 reinterprets
		// as int, so 0xFFFFFFFF reads as -1. Single is widened to double before its bits are
		// taken, which matches the write path. IntPtr and UIntPtr unbox directly, so the element
		// must already be that type.
		return mode switch
		{
			AddressMode.SByte => Convert.ToSByte(obj), 
			AddressMode.Int64 => Convert.ToInt64(obj), 
			AddressMode.IntPtr => ((IntPtr)obj).ToInt64(), 
			AddressMode.Char => (long)(uint)Convert.ToChar(obj), 
			AddressMode.Int16 => Convert.ToInt16(obj), 
			AddressMode.UInt64 => (long)Convert.ToUInt64(obj), 
			AddressMode.UInt32 => unchecked((int)Convert.ToUInt32(obj)), 
			AddressMode.Single => BitConverter.DoubleToInt64Bits(Convert.ToSingle(obj)), 
			AddressMode.UIntPtr => (long)((UIntPtr)obj).ToUInt64(), 
			AddressMode.Int32 => Convert.ToInt32(obj), 
			AddressMode.Boolean => Convert.ToBoolean(obj) ? 1 : 0, 
			AddressMode.Double => BitConverter.DoubleToInt64Bits(Convert.ToDouble(obj)), 
			AddressMode.UInt16 => (long)(uint)Convert.ToUInt16(obj), 
			AddressMode.Byte => (long)(uint)Convert.ToByte(obj), 
			_ => throw new InvalidProgramException(NumberText.FormatInt(30037)), 
		};
	}

	internal static long WriteArrayElementFromLong(Array array, int index, long raw, AddressMode mode)
	{
		Type elementType = array.GetType().GetElementType();
		if (elementType == null)
		{
			throw new InvalidProgramException(NumberText.FormatInt(30018));
		}
		Type type = ((elementType.IsEnum && elementType.IsEnum) ? Enum.GetUnderlyingType(elementType) : elementType);
		Type left = type;
		// Each branch keeps only the low bits that the element type holds, so raw 0x1FF stored in
		// a byte array becomes 0xFF. Bool tests just the low byte, so 0x100 stores false.
		object value;
		if (!(left == typeof(sbyte)))
		{
			if (!(left == typeof(byte)))
			{
				if (!(left == typeof(short)))
				{
					if (!(left == typeof(ushort)))
					{
						if (!(left == typeof(int)))
						{
							if (!(left == typeof(uint)))
							{
								if (!(left == typeof(long)))
								{
									if (!(left == typeof(ulong)))
									{
										if (!(left == typeof(float)))
										{
											if (!(left == typeof(double)))
											{
												if (!(left == typeof(bool)))
												{
													if (!(left == typeof(char)))
													{
														if (!(left == typeof(IntPtr)))
														{
															if (!(left == typeof(UIntPtr)))
															{
																throw new InvalidProgramException(NumberText.FormatInt(30035));
															}
															value = (UIntPtr)raw;
														}
														else
														{
															value = (IntPtr)raw;
														}
													}
													else
													{
														value = (char)raw;
													}
												}
												else
												{
													value = (byte)raw != 0;
												}
											}
											else
											{
												value = BitConverter.Int64BitsToDouble(raw);
											}
										}
										else
										{
											// Raw is read as the bits of a double and then
											// narrowed, the inverse of the Single read path.
											value = (float)BitConverter.Int64BitsToDouble(raw);
										}
									}
									else
									{
										value = (ulong)raw;
									}
								}
								else
								{
									value = raw;
								}
							}
							else
							{
								value = (uint)raw;
							}
						}
						else
						{
							value = (int)raw;
						}
					}
					else
					{
						value = (ushort)raw;
					}
				}
				else
				{
					value = (short)raw;
				}
			}
			else
			{
				value = (byte)raw;
			}
		}
		else
		{
			value = (sbyte)raw;
		}
		object value2 = ((type != elementType) ? Enum.ToObject(elementType, value) : value);
		array.SetValue(value2, index);
		// The return depends on mode, not on the element type, so it can differ from the value
		// actually stored.
		return NormalizeForMode(raw, mode);
	}

	private static long NormalizeForMode(long raw, AddressMode mode)
	{
		// Narrow modes truncate and then extend back to long, so UInt32 turns 0x1_80000000 into
		// -2147483648. All other modes pass raw through unchanged.
		return mode switch
		{
			AddressMode.SByte => (sbyte)raw, 
			AddressMode.Char => (ushort)raw, 
			AddressMode.Int16 => (short)raw, 
			AddressMode.UInt32 => (int)(uint)raw, 
			AddressMode.Int32 => (int)raw, 
			AddressMode.Boolean => (((byte)raw != 0) ? 1 : 0), 
			AddressMode.UInt16 => (ushort)raw, 
			AddressMode.Byte => (byte)raw, 
			_ => raw, 
		};
	}
}

/*
 * Classifies each operand slot of an instruction as Register, Constant, Immediate or None, and
 * reads the value held in a slot. GetOperandKind reduces the opcode to a byte and dispatches on
 * it. Slot 4 is decided by the encoding alone. The extended opcode goes through an ordered
 * decision chain over the encoding, and every other opcode is looked up in a fixed per-slot table.
 * GetOperandValue reads slots 0 to 3 from the instruction and slot 4 from the encoding's extra
 * field. All members are static, hold no state and only read the instruction.
 */
using System;
using System.IO;
using Core.Layout;
using InstructionEncoding;
using Internal.HashingHelpers;
using Text.Formatting;

namespace InstructionClassification;

[global::System.ComponentModel.Description("~A17C0D2E/5E420A8ED964B6EF")]
internal static class InstructionClassifier
{
	/// <summary>
	/// Opcode whose slot kinds come from its encoding rather than from the fixed per-slot tables.
	/// </summary>
	private const byte ExtendedOpcode = 255;

	/// <summary>
	/// Opcode whose second-slot kind comes from a tag decoded from the encoding.
	/// </summary>
	private const byte TaggedOpcode = 254;

	/// <summary>
	/// Opcode whose second-slot kind comes from the low byte of the encoding.
	/// </summary>
	private const byte PrimitiveOpcode = 17;

	/// <summary>
	/// Classifies operand slot 0..4 of an instruction whose opcode is the low byte of its opcode word;
	/// any other slot throws ArgumentOutOfRangeException.
	/// </summary>
	internal static HashSeedOption GetOperandKind(in LayoutBox instruction, int operand)
	{
		// The cast keeps only the low 8 bits, so an opcode word of 511 is classified exactly like
		// 255, the extended opcode.
		byte code = (byte)instruction.GetOpcode();
		// Slot 4 exists only on extended instructions whose encoding carries the field at bit 24;
		// everywhere else it reports None instead of throwing.
		if (operand == 4)
		{
			// Slot 4 is handled before the extended dispatch because ClassifyExtendedOperand
			// rejects any slot above 3.
			if (code != ExtendedOpcode || !InstructionEncoder.IsTypeThreeEncoding(instruction.GetEncoding()))
			{
				return HashSeedOption.None;
			}
			return HashSeedOption.Register;
		}
		if (code == ExtendedOpcode)
		{
			return ClassifyExtendedOperand(instruction, operand);
		}
		// For non-extended opcodes a negative slot or one above 4 lands in the throwing arm.
		return operand switch
		{
			0 => ClassifyFirstOperand(code), 
			1 => ClassifySecondOperand(instruction), 
			2 => ClassifyThirdOperand(code), 
			3 => ClassifyFourthOperand(code), 
			_ => throw new ArgumentOutOfRangeException(IntFormatter.Format(30175)), 
		};
	}

	/// <summary>
	/// Slots 0..3 map to operands 0 to 3; slot 4 is read from the encoding and throws
	/// when that field is absent, so callers should check GetOperandKind first.
	/// </summary>
	internal static int GetOperandValue(in LayoutBox instruction, int operand)
	{
		int result;
		switch (operand)
		{
		case 0:
			result = instruction.GetOperand0();
			break;
		case 1:
			result = instruction.GetOperand1();
			break;
		case 2:
			result = instruction.GetOperand2();
			break;
		case 3:
			result = instruction.GetOperand3();
			break;
		case 4:
			// Unlike GetOperandKind, this check does not look at the opcode; only the encoding
			// decides whether slot 4 can be read.
			if (InstructionEncoder.IsTypeThreeEncoding(instruction.GetEncoding()))
			{
				result = InstructionEncoder.GetExtraField(instruction.GetEncoding());
				break;
			}
			throw new ArgumentOutOfRangeException(IntFormatter.Format(30175));
		default:
			throw new ArgumentOutOfRangeException(IntFormatter.Format(30175));
		}
		return result;
	}

	private static HashSeedOption ClassifyExtendedOperand(in LayoutBox instruction, int operand)
	{
		// The unsigned cast turns a negative slot into a large value, so -1 becomes 4294967295 and
		// one comparison rejects it along with 4 and above.
		if ((uint)operand > 3u)
		{
			throw new ArgumentOutOfRangeException(IntFormatter.Format(30175));
		}
		long encoding;
		// A delta encoding built from operands 1 to 3 takes priority over the stored
		// encoding; when it succeeds, slot 0 is a register and exactly one of slots 1..3 is used,
		// with size field 0 giving slot 1 and 2 giving slot 3.
		if (InstructionEncoder.TryEncodeNegated(instruction.GetOperand1(), instruction.GetOperand2(), instruction.GetOperand3(), out encoding))
		{
			if (operand == 0)
			{
				return HashSeedOption.Register;
			}
			// A condition value above 2 is treated as corrupt data instead of falling back to the
			// stored encoding.
			int target = InstructionEncoder.GetCondition(encoding) switch
			{
				0 => 1, 
				1 => 2, 
				2 => 3, 
				_ => throw new InvalidDataException(IntFormatter.Format(30159)), 
			};
			return ToKind(operand == target);
		}
		// Without a delta encoding the stored encoding is used and must pass validation,
		// otherwise InvalidDataException is raised.
		encoding = instruction.GetEncoding();
		if (!InstructionEncoder.IsValidEncoding(encoding))
		{
			throw new InvalidDataException(IntFormatter.Format(30158));
		}
		// The kind field and the special-form predicates below are tested in order, and the first
		// one that matches decides the slot.
		int tag = InstructionEncoder.GetKind(encoding);
		// This is the only branch in the chain where slot 0 can be None. For example, condition 2
		// marks slots 1 and 2, leaving slots 0 and 3 unused.
		if (tag == 0)
		{
			bool used = InstructionEncoder.GetCondition(encoding) switch
			{
				0 or 1 => operand == 0 || operand == 1, 
				2 => operand == 1 || operand == 2, 
				3 => operand == 0 || operand == 2, 
				_ => throw new InvalidDataException(IntFormatter.Format(30159)), 
			};
			return ToKind(used);
		}
		if (tag == 1 && InstructionEncoder.IsSpecialOne(encoding))
		{
			if (operand == 0)
			{
				return HashSeedOption.Register;
			}
			bool used = InstructionEncoder.GetCondition(encoding) switch
			{
				0 => operand == 1 || operand == 2, 
				1 => operand == 2 || operand == 3, 
				2 => operand == 1 || operand == 3, 
				3 => operand == 1 || operand == 2, 
				_ => throw new InvalidDataException(IntFormatter.Format(30159)), 
			};
			return ToKind(used);
		}
		if (InstructionEncoder.IsSpecialThree(encoding))
		{
			if (operand == 0)
			{
				return HashSeedOption.Register;
			}
			// Conditions 0 and 3 both select slot 1, so exactly one of slots 1 to 3 is reported as
			// used.
			int target = InstructionEncoder.GetCondition(encoding) switch
			{
				0 or 3 => 1, 
				1 => 2, 
				2 => 3, 
				_ => throw new InvalidDataException(IntFormatter.Format(30159)), 
			};
			return ToKind(operand == target);
		}
		if (InstructionEncoder.IsSpecialThreeWide(encoding))
		{
			if (operand == 0)
			{
				return HashSeedOption.Register;
			}
			bool used = InstructionEncoder.GetCondition(encoding) switch
			{
				0 or 3 => operand == 1 || operand == 2, 
				1 => operand == 2 || operand == 3, 
				2 => operand == 1 || operand == 3, 
				_ => throw new InvalidDataException(IntFormatter.Format(30159)), 
			};
			return ToKind(used);
		}
		// This form reports every slot from 0 to 3 as Register, without consulting the condition.
		if (InstructionEncoder.IsKindThreeWithBit20(encoding))
		{
			return HashSeedOption.Register;
		}
		if (operand == 0)
		{
			return HashSeedOption.Register;
		}
		// Any kind other than 3, or kind 3 with bit 14 set, marks the slot as Register. Only kind
		// 3 without that bit reaches the condition table.
		if (tag != 3 || InstructionEncoder.HasFlagBit14(encoding))
		{
			return HashSeedOption.Register;
		}
		bool usedLast = InstructionEncoder.GetCondition(encoding) switch
		{
			0 or 1 => operand == 1 || operand == 2, 
			2 => operand == 2 || operand == 3, 
			3 => operand == 1 || operand == 3, 
			_ => throw new InvalidDataException(IntFormatter.Format(30159)), 
		};
		return ToKind(usedLast);
	}

	/// <summary>
	/// Extended operands are therefore only ever Register or None, never Constant or Immediate.
	/// </summary>
	private static HashSeedOption ToKind(bool used)
	{
		if (!used)
		{
			return HashSeedOption.None;
		}
		return HashSeedOption.Register;
	}

	/// <summary>
	/// Tables are checked Register, then Constant, then Immediate, and an opcode listed nowhere
	/// gives None. For example, 17 appears only in the Immediate list, so its first slot is
	/// Immediate, while 0 gives None.
	/// </summary>
	private static HashSeedOption ClassifyFirstOperand(byte code)
	{
		if (code == ExtendedOpcode || IsPrimaryGroup(code) || IsSecondaryGroup(code)
			|| code is (>= 4 and <= 6) or 13 or 15 or 16 or 164 or 165 or 168 or 169 or 173 or 174 or 177 or 178 or 180
				or (>= 182 and <= 186) or 188 or (>= 190 and <= 195) or 197 or 198 or 203 or 204 or (>= 208 and <= 211)
				or 214 or 215 or 218 or 222 or 224 or 229 or 233 or (>= 237 and <= 241) or 246 or 247 or 250 or 252)
		{
			return HashSeedOption.Register;
		}
		if (code is 1 or 7 or 10 or 11 or 14 or 18 or 163 or 166 or 167 or 171 or 175 or 176 or 187 or 196 or 201 or 202
			or 205 or 207 or 212 or 217 or 220 or 223 or (>= 225 and <= 228) or 232 or 234 or (>= 242 and <= 244)
			or 248 or 249 or 253)
		{
			return HashSeedOption.Constant;
		}
		if (code is 2 or 3 or 9 or 12 or 17 or 199 or 251)
		{
			return HashSeedOption.Immediate;
		}
		return HashSeedOption.None;
	}

	/// <summary>
	/// Takes the whole instruction because the tagged and primitive opcodes need their encoding,
	/// not just the opcode byte.
	/// </summary>
	private static HashSeedOption ClassifySecondOperand(in LayoutBox instruction)
	{
		byte code = (byte)instruction.GetOpcode();
		if (code == ExtendedOpcode)
		{
			return HashSeedOption.Register;
		}
		// For the tagged opcode the second slot depends on the tag decoded from the encoding;
		// tags outside 1..6 give None.
		if (code == TaggedOpcode)
		{
			return HashUtilities.DecodeTag(instruction.GetEncoding()) switch
			{
				1 or 2 or 5 => HashSeedOption.Register, 
				3 or 4 or 6 => HashSeedOption.Constant, 
				_ => HashSeedOption.None, 
			};
		}
		if (IsPrimaryGroup(code) || IsSecondaryGroup(code)
			|| code is 8 or 166 or 171 or 176 or 178 or 180 or (>= 187 and <= 189) or 191 or 196 or 200 or 201 or 211
				or 212 or 216 or 217 or 223 or 225 or 226 or 228 or 230 or 235 or 244)
		{
			return HashSeedOption.Register;
		}
		// The primitive opcode reads its kind from the encoding's low byte, where 1 and 8 mean a
		// constant.
		if (code == PrimitiveOpcode)
		{
			// Only the low byte of the encoding is kept. A value of 8 gives Constant, while 0 or
			// any value other than 1 and 8 gives Register.
			byte primitive = (byte)instruction.GetEncoding();
			if (primitive is 1 or 8)
			{
				return HashSeedOption.Constant;
			}
			return HashSeedOption.Register;
		}
		if (code is 12 or 18 or (>= 163 and <= 165) or (>= 167 and <= 170) or 173 or 175 or (>= 181 and <= 186) or 190
			or 192 or 194 or 195 or 198 or (>= 202 and <= 206) or (>= 208 and <= 210) or 214 or 215 or 218 or 220
			or 222 or 224 or 227 or 229 or 231 or (>= 236 and <= 241) or 243 or (>= 246 and <= 248) or 250 or 251)
		{
			return HashSeedOption.Constant;
		}
		if (code is 3 or 7 or 10 or 13 or 16 or 172 or 174 or 177 or 193 or 199 or 207 or 233 or 234)
		{
			return HashSeedOption.Immediate;
		}
		// 242 appears in none of the lists above, so it is handled on its own here.
		if (code == 242)
		{
			return HashSeedOption.Register;
		}
		return HashSeedOption.None;
	}

	/// <summary>
	/// Unlike slots 0 and 1, the secondary group is not Register here. For example, code 100 falls
	/// through every test and gives None.
	/// </summary>
	private static HashSeedOption ClassifyThirdOperand(byte code)
	{
		if (code == ExtendedOpcode || IsPrimaryGroup(code)
			|| code is 12 or 13 or 163 or 164 or 168 or 169 or 173 or 174 or 180 or (>= 183 and <= 186) or 188
				or (>= 190 and <= 192) or 194 or 195 or 198 or (>= 203 and <= 205) or 208 or 209 or 214 or 218 or 220
				or 222 or 229 or (>= 237 and <= 241) or (>= 246 and <= 248) or 250 or 251)
		{
			return HashSeedOption.Register;
		}
		if (code is 7 or 175 or 210 or 224 or 234)
		{
			return HashSeedOption.Constant;
		}
		if (code is 193 or 233)
		{
			return HashSeedOption.Immediate;
		}
		return HashSeedOption.None;
	}

	private static HashSeedOption ClassifyFourthOperand(byte code)
	{
		// Only a small set of opcodes uses the fourth slot. For example, 163 gives Constant, while
		// 20 gives None.
		if (code is 164 or 168 or 169 or 180 or 183 or 185 or 190 or 191 or 195 or 209 or 237 or 238 or 240 or 241
			or 246 or 250 or 251 or ExtendedOpcode)
		{
			return HashSeedOption.Register;
		}
		if (code is 163 or 220)
		{
			return HashSeedOption.Constant;
		}
		return HashSeedOption.None;
	}

	private static bool IsPrimaryGroup(byte code)
	{
		// Together with IsSecondaryGroup this splits 19 to 162 with no overlap. For example, 24 is
		// excluded here and accepted there, while 30 is accepted here only.
		return code >= 19 && code <= 96 && code != 24 && code != 40 && code != 62 && code != 66 && code != 95;
	}

	private static bool IsSecondaryGroup(byte code)
	{
		// These five codes lie inside the primary range but are excluded from it, so they count as
		// secondary.
		if (code is 24 or 40 or 62 or 66 or 95)
		{
			return true;
		}
		return code >= 97 && code <= 162;
	}
}

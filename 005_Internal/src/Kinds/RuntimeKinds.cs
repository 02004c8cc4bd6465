// The enums the runtime names, in the namespaces its files name them from. Those named bare from
// several namespaces live in the global namespace. Only members that some file names are declared.

// PermutationMath (007) names the salt enum HashSalt; 005 names the same enum HashSeedOption.
global using HashSalt = HashSeedOption;

/// <summary>
/// How an operand slot is used (InstructionClassifier); also the salt of the permutation mixer.
/// </summary>
internal enum HashSeedOption
{
    None,
    Register,
    Constant,
    Immediate
}

/// <summary>
/// The primitive type an array element is read or written as (ArrayElementAccess).
/// </summary>
internal enum PrimitiveKind
{
    SByte,
    Int64,
    IntPtr,
    Char,
    Int16,
    UInt64,
    UInt32,
    Single,
    UIntPtr,
    Int32,
    Boolean,
    Double,
    UInt16,
    Byte
}

/// <summary>
/// Bits 0-3 of a header (HeaderCodec); 0 to 9 are known.
/// </summary>
internal enum NumericKind : byte
{
}

/// <summary>
/// Bits 4-5 of a header (HeaderCodec); 0 to 2 are known.
/// </summary>
internal enum AddressMode : byte
{
}

internal enum OperandKind
{
}

namespace oQwTeduyOi4ETtj5Ouwx
{
    internal enum OperandKind
    {
    }
}

namespace CallSiteKinds
{
    internal enum Style
    {
    }

    internal enum BinderKind
    {
    }
}

namespace O6FrInnu4y2EaP1wPqXw
{
    internal enum ItemKind
    {
    }
}

namespace bDTPllnWVfR6MZBy43Dm
{
    /// <summary>
    /// ItemRef's mode; 11 is the default.
    /// </summary>
    internal enum ItemFlags
    {
    }
}

namespace YG157kuooVcoIdQs5FdV
{
    internal enum ValueToken
    {
    }
}

// Stand-in for the native layouts that the native visualisation kernel and the C++ runtime hand
// to 007's Module1 (raw blocks, handle slots, std and msclr objects). Module1 only points at them
// and reads or writes through casts, so each is an empty struct. Compiled into App.

internal struct RawBlock05 { }
internal struct RawBlock08 { }
internal struct RawBlock09 { }
internal struct RawBlock10 { }
internal struct RawBlock11 { }
internal struct RawBlock12 { }
internal struct RawBlock13 { }
internal struct RawBlock14 { }
internal struct RawBlock15 { }
internal struct RawBlock18 { }
internal struct RawBlock19 { }
internal struct RawBlock21 { }
internal struct RawBlock24 { }
internal struct RawBlock25 { }
internal struct RawBlock26 { }
internal struct RawBlock27 { }
internal struct RawBlock28 { }
internal struct RawBlock29 { }
internal struct RawBlock30 { }
internal struct RawBlock31 { }
internal struct RawBlock32 { }
internal struct RawBlock33 { }
internal struct RawBlock34 { }
internal struct RawBlock35 { }
internal struct RawBlock36 { }
internal struct RawBlock40 { }
internal struct RawBlock41 { }
internal struct RawBlock42 { }
internal struct RawBlock43 { }
internal struct RawBlock44 { }
internal struct RawBlock45 { }
internal struct RawBlock46 { }
internal struct RawBlock47 { }
internal struct RawBlock48 { }
internal struct RawBlock49 { }
internal struct RawBlock53 { }
internal struct RawBlock54 { }
internal struct RawBlock55 { }
internal struct RawBlock56 { }
internal struct RawBlock57 { }
internal struct RawBlock58 { }
internal struct RawBlock62 { }
internal struct RawBlock63 { }
internal struct RawBlock65 { }
internal struct RawBlock66 { }
internal struct RawBlock67 { }
internal struct RawBlock68 { }
internal struct RawBlock69 { }
internal struct RawBlock70 { }
internal struct RawBlock71 { }
internal struct RawBlock72 { }
internal struct RawBlock76 { }
internal struct RawBlock77 { }
internal struct RawBlock78 { }
internal struct RawBlock79 { }
internal struct RawBlock80 { }
internal struct RawBlock81 { }
internal struct RawBlock84 { }
internal struct RawBlock85 { }
internal struct RawBlock86 { }
internal struct RawBlock87 { }
internal struct RawBlock88 { }
internal struct RawBlock89 { }
internal struct RawBlock90 { }
internal struct RawBlock91 { }
internal struct RawBlock93 { }
internal struct RawBlock94 { }
internal struct RawBlock95 { }
internal struct RawBlock97 { }
internal struct RawBlock98 { }
internal struct RawBlock99 { }
internal struct RawBlock100 { }
internal struct RawBlock101 { }
internal struct RawBlock102 { }
internal struct RawBlock103 { }
internal struct RawBlock104 { }
internal struct RawBlock105 { }
internal struct RawBlock106 { }
internal struct RawBlock107 { }
internal struct RawBlock108 { }
internal struct RawBlock111 { }
internal struct RawBlock112 { }
internal struct RawBlock113 { }
internal struct RawBlock114 { }
internal struct RawBlock115 { }
internal struct RawBlock116 { }
internal struct RawBlock117 { }

internal struct Block18 { }
internal struct Block19 { }
internal struct Block20 { }
internal struct Block21 { }
internal struct Block22 { }
internal struct Block23 { }
internal struct Block24 { }
internal struct Block25 { }
internal struct Block26 { }
internal struct Block27 { }
internal struct Block28 { }
internal struct Block29 { }
internal struct Block30 { }
internal struct Block31 { }
internal struct Block33 { }
internal struct Block34 { }
internal struct Block35 { }
internal struct Block36 { }
internal struct Block37 { }
internal struct Block38 { }
internal struct Block39 { }
internal struct Block40 { }
internal struct Block41 { }
internal struct Block42 { }
internal struct Block43 { }

internal struct DatamapHandle { }
internal struct OpaqueHandle { }
internal struct PolHandle { }
internal struct PolHandleCore { }
internal struct ReportStringHandle { }
internal struct ScriptHandle { }
internal struct ScriptNameHandle { }
internal struct TnpHandle { }
internal struct TnpHandleCore { }
internal struct YmHandle { }
internal struct ZxHandle { }

internal struct VitHandle
{
    internal struct Node { }
}

internal struct NativeResourceA { }
internal struct NativeResourceB { }
internal struct NativeResourceC { }
internal struct PredicateArgA { }
internal struct PredicateArgB { }
internal struct PredicateArgC { }
internal struct PredicateArgD { }
internal struct PredicateArgE { }
internal struct DeleteTagA { }
internal struct DeleteTagB { }
internal struct DeleteTagC { }
internal struct DeleteTagD { }
internal struct EmptyStructA { }
internal struct EmptyStructB { }
internal struct CharAllocator { }
internal struct ByteAllocator { }
internal struct NativeNodeDe { }
internal struct OptionsBuffer { }

/// <summary>The start-up cookie: a GC handle to the load-failure message in its first 8 bytes.</summary>
internal struct xs { }

namespace Layout8Alt
{
    internal struct Block8Alt { }
}

namespace Layout8Extra
{
    internal struct Block8Extra { }
}

namespace Layout16Extra
{
    internal struct Block16Extra { }
}

namespace avIRcJDdMG4K7AL3Wjhp
{
    /// <summary>An 8-byte kernel cell.</summary>
    internal struct NativeCell { }
}

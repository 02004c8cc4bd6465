// Stand-in for the C++ standard library and msclr objects whose layouts the native side hands to
// 007's Module1 (containers, nodes, gcroot holders). Module1 only points at them, so each is an
// empty struct. Compiled into App.
namespace std
{
    internal struct NativeSlot { }
    internal struct StdBlockAf { }
    internal struct StdBlockAg { }
    internal struct StdBlockAl { }
    internal struct StdBlockAm { }
    internal struct StdBlockAn { }
    internal struct StdBlockBd { }
    internal struct StdBlockBt { }
    internal struct StdBlockBu { }
    internal struct StdBlockBw { }
    internal struct StdBlockBz { }
    internal struct StdBlockCe { }
    internal struct StdBlockCf { }
    internal struct StdBlockCm { }
    internal struct StdBlockCn { }
    internal struct StdBlockDe { }
    internal struct StdBlockDk { }
    internal struct StdBlockDz { }
    internal struct StdBlockEb { }
    internal struct StdBlockEh { }
    internal struct StdBlockEl { }
    internal struct StdBlockEp { }
    internal struct StdBlockEq { }
    internal struct StdBlockEr { }
    internal struct StdBlockN { }
    internal struct StdBlockP { }

    internal struct StdBlockQ
    {
        internal struct _Bxty { }
    }

    internal struct StdBlockS
    {
        internal struct _Bxty { }
    }
}

namespace msclr
{
    internal struct AutoGcRootAc { }
    internal struct AutoGcRootAd { }
    internal struct AutoGcRootAe { }
    internal struct AutoGcRootDf { }
    internal struct AutoGcRootEa { }
    internal struct NativeBlock007 { }
    internal struct NativeBlock008 { }
    internal struct NativeBlock009 { }
    internal struct NativeBlock010 { }
    internal struct NativeBlock011 { }
    internal struct NativeBlock015 { }
    internal struct NativeBlock016 { }
    internal struct NativeBlock017 { }
    internal struct NativeBlock018 { }
    internal struct NativeBlock022 { }
    internal struct NativeBlock023 { }
    internal struct NativeBlock024 { }
    internal struct NativeBlock025 { }
    internal struct NativeBlock026 { }
    internal struct NativeBlock029 { }
    internal struct NativeBlock030 { }
    internal struct NativeBlock031 { }
    internal struct NativeBlock037 { }
    internal struct NativeBlock044 { }
    internal struct NativeBlock045 { }
    internal struct NativeBlock047 { }
    internal struct NativeBlock048 { }
    internal struct NativeBlock054 { }
    internal struct NativeBlock058 { }
    internal struct NativeBlock059 { }
    internal struct NativeBlock060 { }
    internal struct NativeBlock061 { }
    internal struct NativeBlock062 { }
    internal struct NativeBlock069 { }
    internal struct NativeBlock070 { }
    internal struct NativeBlock071 { }
    internal struct NativeBlock072 { }
    internal struct NativeBlock077 { }
    internal struct NativeBlock079 { }
    internal struct NativeBlock082 { }
    internal struct NativeBlock083 { }
    internal struct NativeBlock096 { }
    internal struct NativeBlock116 { }
    internal struct NativeBlock117 { }
    internal struct NativeBlock118 { }
    internal struct NativeBlock119 { }
    internal struct NativeBlock120 { }
    internal struct NativeSlotFortyFour { }
    internal struct NativeSlotFortyOne { }
    internal struct NativeSlotThirtyOne { }
    internal struct NativeSlotThirtyTwo { }
    internal struct NativeSlotTwentyEight { }
    internal struct NativeSlotTwentyNine { }
}

// Stand-in for the host shell's value types that 007's collections carry: the input-file value of
// InputFileValueList, the element types of the eight item views and the parameter values that
// Module1 keeps in its gcroot slots. Plain: no member of them is called but Dispose, which the
// slot calls on the value it replaces.
namespace EvsValues.Values
{
    public class InputFileValue { }
    public class BoolValue { }
    public class CommandValue { }
    public class InteractiveLabelValue { }
    public class LinkedChoiceValue { }
    public class MultipleInputFilesValue { }
    public class PairRangeValue { }
    public class RangedDoubleValue { }
    public class RangedIntValue { }
    public class SemiVariogramValue { }
    public class StringValue { }
    public class TextValue { }
    public class TimeControlFilesValue { }

    public class ChoiceValue : System.IDisposable
    {
        public bool IsDisposed { get; private set; }
        public void Dispose() => IsDisposed = true;
    }

    public class FootDefinitionValue : System.IDisposable
    {
        public bool IsDisposed { get; private set; }
        public void Dispose() => IsDisposed = true;
    }

    public class MinMaxChangeValue : System.IDisposable
    {
        public bool IsDisposed { get; private set; }
        public void Dispose() => IsDisposed = true;
    }

    public class SubsetValue : System.IDisposable
    {
        public bool IsDisposed { get; private set; }
        public void Dispose() => IsDisposed = true;
    }
}

namespace HandleNamespace09
{
    public class HandleType09 { }
}

namespace HandleNamespace11
{
    public class HandleType11 { }
}

namespace HandleNamespace16
{
    public class HandleType16 { }
}

namespace ta5xNyh0m0ubdPq0om2Q
{
    public class HandleTargetType26 { }
}

namespace fLSpA1hcn12XFk2dXUwF
{
    public class HandleTargetType32 { }
}

namespace CkxlLxhBYl3UyZmunjgb
{
    public class HandleTargetType33 { }
}

namespace N0fL0Dh5Z3AA5QZGWdFg
{
    public class HandleTargetType35 { }
}

namespace dqxdnEhpXYR56pGauQU4
{
    public class HandleTargetType37 { }
}

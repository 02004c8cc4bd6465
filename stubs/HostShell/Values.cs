// Stand-in for the host shell's value types that 007's collections carry: the input-file value of
// InputFileValueList and the element types of the eight item views. Plain: no member of them is called.
namespace EvsValues.Values
{
    public class InputFileValue { }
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

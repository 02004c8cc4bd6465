// Stand-in for the managed objects that the native visualisation kernel keeps behind GC handles in
// its native slots (gcroots). Module1 only resolves, stores and disposes them, so each is an empty
// class; those that Module1.SlotReplacement.cs disposes record it. HandleType09/11/16 are the host's (stubs/HostShell).
// Compiled into App.
using System;

/// <summary>A slot target that the slot disposes when another object replaces it.</summary>
internal class DisposableSlotTarget : IDisposable
{
    internal bool IsDisposed { get; private set; }

    public void Dispose() => IsDisposed = true;
}

namespace HandleNamespace01
{
    internal class HandleType01 { }
}

namespace HandleNamespace02
{
    internal class HandleType02 { }
}

namespace HandleNamespace03
{
    internal class HandleType03 { }
}

namespace HandleNamespace04
{
    internal class HandleType04
    {
        internal TalteNix.Presentation.DataToColor.OpacityFunction Function { get; set; }
    }
}

namespace HandleNamespace05
{
    internal class HandleType05
    {
        internal TalteNix.Presentation.DataToColor.Datamap Datamap { get; set; }
    }
}

namespace HandleNamespace06
{
    internal class HandleType06 { }
}

namespace HandleNamespace07
{
    internal class HandleType07 { }
}

namespace HandleNamespace08
{
    internal class HandleType08 { }
}

namespace HandleNamespace10
{
    internal class HandleType10 { }
}

namespace HandleNamespace12
{
    internal class HandleType12 { }
}

namespace HandleNamespace14
{
    internal class HandleType14 { }
}

namespace HandleNamespace15
{
    internal class HandleType15 { }
}

namespace HandleNamespace17
{
    internal class HandleType17 { }
}

namespace HandleNamespace19
{
    internal class HandleType19 { }
}

namespace HandleNamespace21
{
    internal class HandleType21 { }
}

namespace HandleNamespace23
{
    internal class HandleType23 { }
}

namespace HandleNamespace24
{
    internal class HandleType24 { }
}

namespace HandleNamespace25
{
    internal class HandleType25 { }
}

namespace HandleNamespace27
{
    internal class HandleType27 { }
}

namespace HandleNamespace28
{
    internal class HandleType28 { }
}

namespace HandleNamespace29
{
    internal class HandleType29 { }
}

namespace HandleNamespace30
{
    internal class HandleType30 { }
}

namespace HandleNamespace31
{
    internal class HandleType31 : DisposableSlotTarget { }
}

namespace HandleNamespace32
{
    internal class HandleType32 : DisposableSlotTarget { }
}

namespace HandleNamespace33
{
    internal class HandleTargetType : DisposableSlotTarget { }
}

namespace HandleNamespace34
{
    internal class HandleType34 : DisposableSlotTarget { }
}

namespace HandleNamespace35
{
    internal class HandleType35 : DisposableSlotTarget { }
}

namespace HandleNamespace36
{
    internal class HandleType36 : DisposableSlotTarget { }
}

namespace HandleNamespace37
{
    internal class HandleType37 : DisposableSlotTarget { }
}

namespace HandleNamespace38
{
    internal class HandleType38 : DisposableSlotTarget { }
}

namespace HandleNamespace39
{
    internal class HandleType39 : DisposableSlotTarget { }
}

namespace HandleNamespace40
{
    internal class HandleType40 : DisposableSlotTarget { }
}

namespace HandleNamespace41
{
    internal class HandleType41 : DisposableSlotTarget { }
}

namespace HandleNamespace42
{
    internal class HandleType42 : DisposableSlotTarget { }
}

namespace HandleNamespace43
{
    internal class HandleType43 : DisposableSlotTarget { }
}

namespace HandleNamespace44
{
    internal class HandleType44 : DisposableSlotTarget { }
}

namespace HandleNamespace45
{
    internal class HandleType45 : DisposableSlotTarget { }
}

namespace HandleNamespace47
{
    internal class HandleType47 : DisposableSlotTarget { }
}

namespace HandleNamespace48
{
    internal class HandleType48 : DisposableSlotTarget { }
}

namespace HandleNamespace49
{
    internal class HandleType49 : DisposableSlotTarget { }
}

namespace HandleNamespace50
{
    internal class HandleType50 : DisposableSlotTarget { }
}

namespace HandleNamespace52
{
    internal class HandleType52 : DisposableSlotTarget { }
}

namespace HandleNamespace53
{
    internal class HandleType53 : DisposableSlotTarget { }
}

namespace HandleNamespace54
{
    internal class HandleType54 : DisposableSlotTarget { }
}

namespace HandleNamespace55
{
    internal class HandleType55 : DisposableSlotTarget { }
}

namespace HandleNamespace56
{
    internal class HandleType56 : DisposableSlotTarget { }
}

namespace HandleNamespace57
{
    internal class HandleType57 : DisposableSlotTarget { }
}

namespace HandleNamespace58
{
    internal class HandleType58 : DisposableSlotTarget { }
}

namespace HandleNamespace59
{
    internal class HandleType59 : DisposableSlotTarget { }
}

namespace HandleNamespace60
{
    internal class HandleType60 : DisposableSlotTarget { }
}

namespace HandleNamespace61
{
    internal class HandleType61 : DisposableSlotTarget { }
}

namespace HandleNamespace62
{
    internal class HandleType62 : DisposableSlotTarget { }
}

namespace HandleNamespace63
{
    internal class HandleType63 : DisposableSlotTarget { }
}

namespace HandleNamespace65
{
    internal class HandleType65 : DisposableSlotTarget { }
}

namespace HandleNamespace66
{
    internal class HandleType66 : DisposableSlotTarget { }
}

namespace HandleNamespace67
{
    internal class HandleType67 : DisposableSlotTarget { }
}

namespace HandleNamespace68
{
    internal class HandleType68 : DisposableSlotTarget { }
}

namespace HandleNamespace69
{
    internal class HandleType69 : DisposableSlotTarget { }
}

namespace HandleNamespace70
{
    internal class HandleType70 : DisposableSlotTarget { }
}

namespace HandleNamespace71
{
    internal class HandleType71<T> : DisposableSlotTarget { }
}

namespace HandleNamespace72
{
    internal class HandleType72 : DisposableSlotTarget { }
}

namespace HandleNamespace73
{
    internal class HandleType73 : DisposableSlotTarget { }
}

namespace HandleNamespace74
{
    internal class HandleType74 : DisposableSlotTarget { }
}

namespace HandleNamespace75
{
    internal class HandleType75 : DisposableSlotTarget { }
}

namespace HandleNamespace76
{
    internal class HandleType76 : DisposableSlotTarget { }
}

namespace TargetNamespace06
{
    internal class TargetType06 { }
}

internal class ManagedSlotValue01 { }
internal class ManagedSlotValue02 { }
internal class ManagedSlotValue04 { }
internal class ManagedSlotValue05 { }
internal class ManagedSlotValue07 { }
internal class ManagedSlotValue08 { }
internal class ManagedSlotValue09 { }
internal class ManagedSlotValue10 { }
internal class ManagedSlotValue11 { }
internal class ManagedSlotValue12 { }
internal class ManagedSlotValue13 { }
internal class ManagedSlotValue15 { }
internal class ManagedSlotValue16 { }
internal class ManagedSlotValue17 { }
internal class ManagedSlotValue20 { }

internal class HandleTargetType01 { }

internal class QwtTarget { }

internal class EafTarget { }

internal class DisposableTarget : DisposableSlotTarget { }

namespace bhIlRYY3AIkUBD01y6rE
{
    internal class ManagedHandle : DisposableSlotTarget { }
}

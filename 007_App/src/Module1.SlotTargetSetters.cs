/*
 * Stores managed objects into GC handles whose handle values sit at the start of unmanaged blocks.
 * Each method reads the first eight bytes of its block as a 64-bit integer, turns that integer
 * into a GCHandle, points the handle at the supplied object and returns the same block pointer.
 * The overloads differ only in block pointer type and target type, so the compiler picks one from
 * the static argument types; the final method has its own name and is chosen by name. The block
 * bytes are never written; the state that changes is the runtime's handle table entry. A handle
 * must already be allocated, and its value stored at offset 0 of the block, before any of these
 * methods is called.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using EvsValues.Values;
using TalteNix.Presentation.Controls;

internal partial class Module1
{
    /// <summary>
    /// Retargets the handle held by a RawBlock93 block to a HandleType01 object. The pointer comes
    /// back unchanged, so the call can sit inside a larger expression.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock93* SetHandleTarget(RawBlock93* block, HandleNamespace01.HandleType01 target)
    {
        // The first field is read as a long whatever the process bitness. On a 32-bit process the
        // IntPtr constructor throws OverflowException when the stored value does not fit in 32
        // bits; on 64-bit any value passes.
        IntPtr intPtr = new IntPtr(*(long*)block);
        // The explicit conversion behaves like GCHandle.FromIntPtr and throws
        // InvalidOperationException when the value is zero. A block whose first eight bytes are 0
        // therefore fails here, before any target is set.
        GCHandle gcHandle = (GCHandle)intPtr;
        // Assigning Target updates the runtime's handle table entry. The object stored before is
        // then no longer referenced through this handle and may be collected if nothing else holds
        // it.
        gcHandle.Target = target;
        // Only the handle entry changed; the block's bytes are the same as on entry.
        return block;
    }

    /// <summary>
    /// GCHandle is a struct, but Target lives in the handle table. A change made through this local
    /// copy is therefore seen by every other GCHandle built from the same value.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe Block41* SetHandleTarget(Block41* block, HandleNamespace02.HandleType02 target)
    {
        // Worked case: if the Block41 block starts with 0, the cast on the next line throws. Any
        // nonzero value is taken as a handle as it stands.
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Passing null clears the handle's reference but leaves the handle allocated. Later readers of
    /// this RawBlock69 block then see null rather than an exception from a freed handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock69* SetHandleTarget(RawBlock69* block, HandleNamespace03.HandleType03 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// If the stored handle was allocated as Pinned, the setter throws ArgumentException for an
    /// object that cannot be pinned.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock107* SetHandleTarget(RawBlock107* block, HandleNamespace04.HandleType04 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// The handle is neither allocated nor freed here. Whoever allocated it and stored its value in
    /// the RawBlock67 block still owns freeing it.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock67* SetHandleTarget(RawBlock67* block, HandleNamespace05.HandleType05 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// For a Weak or WeakTrackResurrection handle, the new HandleType06 target is tracked but not
    /// kept alive, so a later read may find null once the object is collected.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock46* SetHandleTarget(RawBlock46* block, HandleNamespace06.HandleType06 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// DebuggerStepThrough makes a debugger step over this body instead of stopping in it, for this
    /// method and each overload that carries the attribute.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock56* SetHandleTarget(RawBlock56* block, HandleNamespace07.HandleType07 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// SecurityCritical marks the method as critical under the security transparency model,
    /// matching its use of raw pointers.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock100* SetHandleTarget(RawBlock100* block, HandleNamespace08.HandleType08 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Overload resolution is static. Passing a RawBlock101 pointer with an object whose
    /// compile-time type derives from HandleType09 still lands here, and the handle then holds that
    /// derived instance.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock101* SetHandleTarget(RawBlock101* block, HandleNamespace09.HandleType09 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Only the eight bytes at the start of the block are read, and nothing else in the RawBlock85
    /// layout matters here. The pointer must still point to at least that much readable memory.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock85* SetHandleTarget(RawBlock85* block, HandleNamespace10.HandleType10 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// A null block pointer fails on the first read in the body, before any handle is touched.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock84* SetHandleTarget(RawBlock84* block, HandleNamespace11.HandleType11 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Same read, convert and assign steps, for RawBlock106 blocks whose handle should refer to a
    /// HandleType12.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock106* SetHandleTarget(RawBlock106* block, HandleNamespace12.HandleType12 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Retargets the handle in a RawBlock117 block to a SemiVariogramValue. The value read from the
    /// block, not the target's type, decides which handle changes.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock117* SetHandleTarget(RawBlock117* block, SemiVariogramValue target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Calling this twice with objects A and then B leaves the handle pointing at B. A is dropped
    /// from this handle after the second call.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock18* SetHandleTarget(RawBlock18* block, HandleNamespace14.HandleType14 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Both the pointer type and the target type are fixed by the signature, so this path sets a
    /// RawBlock19 block from a HandleType15 object.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock19* SetHandleTarget(RawBlock19* block, HandleNamespace15.HandleType15 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Returning the argument lets a caller store the result in a RawBlock105 pointer variable
    /// without a cast.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock105* SetHandleTarget(RawBlock105* block, HandleNamespace16.HandleType16 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// For a Normal handle, the HandleType17 object set here stays alive until the handle is
    /// retargeted or freed.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock45* SetHandleTarget(RawBlock45* block, HandleNamespace17.HandleType17 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Block30 blocks take a TimeControlFilesValue target. The steps are those of the other
    /// overloads.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe Block30* SetHandleTarget(Block30* block, TimeControlFilesValue target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Block29 pairs with HandleType19. Because the body never touches the block beyond its first
    /// field, the block can be reused after the call.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe Block29* SetHandleTarget(Block29* block, HandleNamespace19.HandleType19 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// The UnboundSlider target is stored like any other reference. Only the parameter type
    /// restricts what this handle may receive.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe Block31* SetHandleTarget(Block31* block, UnboundSlider target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// RawBlock87 blocks receive a HandleType21 object. A block holding zero in its first field
    /// throws before assignment.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock87* SetHandleTarget(RawBlock87* block, HandleNamespace21.HandleType21 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Stores an InteractiveLabelValue through the handle found in a RawBlock86 block.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock86* SetHandleTarget(RawBlock86* block, InteractiveLabelValue target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// RawBlock31 pairs with HandleType23. The method does not read the handle's current target, so
    /// any previous value is overwritten without being checked.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock31* SetHandleTarget(RawBlock31* block, HandleNamespace23.HandleType23 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// For RawBlock30 blocks; the HandleType24 target replaces whatever the handle held, including
    /// null.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock30* SetHandleTarget(RawBlock30* block, HandleNamespace24.HandleType24 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Block28 blocks take a HandleType25; no copy of the handle outlives the call, since the
    /// GCHandle local is discarded on return.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe Block28* SetHandleTarget(Block28* block, HandleNamespace25.HandleType25 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Block27 blocks take a TextValue target through the same handle lookup.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe Block27* SetHandleTarget(Block27* block, TextValue target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Two blocks may hold the same handle value. Setting a HandleType27 through a RawBlock54 block
    /// then changes what a read through the other block returns.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock54* SetHandleTarget(RawBlock54* block, HandleNamespace27.HandleType27 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock53* SetHandleTarget(RawBlock53* block, HandleNamespace28.HandleType28 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// RawBlock70 pairs with HandleType29. The cast and setter are the only steps that can throw.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock70* SetHandleTarget(RawBlock70* block, HandleNamespace29.HandleType29 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock71* SetHandleTarget(RawBlock71* block, HandleNamespace30.HandleType30 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Block23 blocks carry a handle that receives a HandleType31 object.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe Block23* SetHandleTarget(Block23* block, HandleNamespace31.HandleType31 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock26* SetHandleTarget(RawBlock26* block, HandleNamespace32.HandleType32 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// The target parameter type here is HandleTargetType from HandleNamespace33; it is stored in a
    /// RawBlock78 block's handle exactly as elsewhere.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock78* SetHandleTarget(RawBlock78* block, HandleNamespace33.HandleTargetType target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock44* SetHandleTarget(RawBlock44* block, HandleNamespace34.HandleType34 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// RawBlock99 pairs with HandleType35. A wrong block type cast to RawBlock99 at the call site
    /// is not detected here, because only the leading long is read.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock99* SetHandleTarget(RawBlock99* block, HandleNamespace35.HandleType35 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock34* SetHandleTarget(RawBlock34* block, HandleNamespace36.HandleType36 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock33* SetHandleTarget(RawBlock33* block, HandleNamespace37.HandleType37 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// RawBlock36 pairs with HandleType38, and RawBlock35 below pairs with HandleType39. The
    /// numbering of block and target types does not line up, so the signature is the only guide.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock36* SetHandleTarget(RawBlock36* block, HandleNamespace38.HandleType38 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock35* SetHandleTarget(RawBlock35* block, HandleNamespace39.HandleType39 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// RawBlock66 blocks take a HandleType40 object.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock66* SetHandleTarget(RawBlock66* block, HandleNamespace40.HandleType40 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock65* SetHandleTarget(RawBlock65* block, HandleNamespace41.HandleType41 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// RawBlock47 blocks take a HandleType42 object; the same zero and pinned-handle exceptions
    /// apply.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock47* SetHandleTarget(RawBlock47* block, HandleNamespace42.HandleType42 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock49* SetHandleTarget(RawBlock49* block, HandleNamespace43.HandleType43 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock48* SetHandleTarget(RawBlock48* block, HandleNamespace44.HandleType44 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// RawBlock103 blocks take a HandleType45 object.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock103* SetHandleTarget(RawBlock103* block, HandleNamespace45.HandleType45 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Stores a MinMaxChangeValue in the handle found in a RawBlock102 block.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock102* SetHandleTarget(RawBlock102* block, MinMaxChangeValue target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock63* SetHandleTarget(RawBlock63* block, HandleNamespace47.HandleType47 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock62* SetHandleTarget(RawBlock62* block, HandleNamespace48.HandleType48 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// RawBlock72 blocks take a HandleType49. After return, reading the handle's Target gives back
    /// this same object until it is set again.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock72* SetHandleTarget(RawBlock72* block, HandleNamespace49.HandleType49 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock76* SetHandleTarget(RawBlock76* block, HandleNamespace50.HandleType50 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Stores a FootDefinitionValue through a RawBlock77 block's handle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock77* SetHandleTarget(RawBlock77* block, FootDefinitionValue target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock55* SetHandleTarget(RawBlock55* block, HandleNamespace52.HandleType52 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock42* SetHandleTarget(RawBlock42* block, HandleNamespace53.HandleType53 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock43* SetHandleTarget(RawBlock43* block, HandleNamespace54.HandleType54 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// RawBlock40 pairs with HandleType55 and RawBlock41 below with HandleType56; both follow the
    /// same three steps.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock40* SetHandleTarget(RawBlock40* block, HandleNamespace55.HandleType55 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock41* SetHandleTarget(RawBlock41* block, HandleNamespace56.HandleType56 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock25* SetHandleTarget(RawBlock25* block, HandleNamespace57.HandleType57 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Block35 blocks take a HandleType58 object.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe Block35* SetHandleTarget(Block35* block, HandleNamespace58.HandleType58 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe Block37* SetHandleTarget(Block37* block, HandleNamespace59.HandleType59 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// RawBlock116 blocks take a HandleType60 object.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock116* SetHandleTarget(RawBlock116* block, HandleNamespace60.HandleType60 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe Block36* SetHandleTarget(Block36* block, HandleNamespace61.HandleType61 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe Block38* SetHandleTarget(Block38* block, HandleNamespace62.HandleType62 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe Block25* SetHandleTarget(Block25* block, HandleNamespace63.HandleType63 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Stores a SubsetValue through the handle at the start of a Block24 block.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe Block24* SetHandleTarget(Block24* block, SubsetValue target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock80* SetHandleTarget(RawBlock80* block, HandleNamespace65.HandleType65 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RawBlock79* SetHandleTarget(RawBlock79* block, HandleNamespace66.HandleType66 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// RawBlock88 pairs with HandleType67 and RawBlock89 below with HandleType68.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock88* SetHandleTarget(RawBlock88* block, HandleNamespace67.HandleType67 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock89* SetHandleTarget(RawBlock89* block, HandleNamespace68.HandleType68 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Block21 and Block22 blocks take HandleType69 and HandleType70 objects respectively.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe Block21* SetHandleTarget(Block21* block, HandleNamespace69.HandleType69 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe Block22* SetHandleTarget(Block22* block, HandleNamespace70.HandleType70 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// The generic HandleType71 is closed over double here and over int in the RawBlock13 overload
    /// further down. Each closed type gets its own block type and overload.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock12* SetHandleTarget(RawBlock12* block, HandleNamespace71.HandleType71<double> target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        // Readers cast the target back to the same closed type.
        gcHandle.Target = target;
        return block;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock91* SetHandleTarget(RawBlock91* block, HandleNamespace72.HandleType72 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock90* SetHandleTarget(RawBlock90* block, HandleNamespace73.HandleType73 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// Takes the int-closed HandleType71. A HandleType71&lt;double&gt; cannot be passed here, since
    /// the two closed generic types are unrelated.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock13* SetHandleTarget(RawBlock13* block, HandleNamespace71.HandleType71<int> target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// RawBlock97 blocks take a HandleType74 object.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock97* SetHandleTarget(RawBlock97* block, HandleNamespace74.HandleType74 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock27* SetHandleTarget(RawBlock27* block, HandleNamespace75.HandleType75 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// RawBlock29 pairs with HandleType76. The RawBlock27 and RawBlock28 neighbours take different
    /// target types.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock29* SetHandleTarget(RawBlock29* block, HandleNamespace76.HandleType76 target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        return block;
    }

    /// <summary>
    /// This method has its own name rather than the shared overload name, so a ChoiceValue is
    /// stored through a RawBlock28 block by naming the method. Its steps match the overloads.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RawBlock28* SetChoiceValueHandleTarget(RawBlock28* block, ChoiceValue target)
    {
        IntPtr intPtr = new IntPtr(*(long*)block);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = target;
        // The returned pointer equals the argument, so chained use sees the same block whose
        // handle now refers to the ChoiceValue.
        return block;
    }
}

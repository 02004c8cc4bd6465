/*
 * Builds DelegateCallSite objects for an Invoke, Get or Set mode and wraps loosely typed delegates
 * into ArgumentDescriptor, DependencyBundle or CompiledWrapper values by testing their concrete
 * delegate type. The call-site factories differ only in the constructor arguments they fix. Where
 * the caller omits slot or tag, those arguments are 0, and each flag is false unless the variant
 * sets it. LoadStubTable ties the pieces together. It checks six parallel arrays, opens an
 * embedded resource from the assembly that owns a given type, and hands both to PackageReader
 * through a CallTableBuilder. Every failure path throws InvalidProgramException with a numeric
 * code formatted by NumberText.
 */
using App.Text;
using System;
using System.ComponentModel;
using System.IO;
using CallTables;
using CallbackDelegates;
using ComponentBundles;
using Runtime.DelegateCalls;
using StreamCodec;
using GF0C0xlPStXmFgB7mZQd;
using KyEXtklPkBVG89vAS3Xc;
using M9sIfJlhuW5QbrGmT4MO;
using O9c6MAlhLmbxpA1G9B4O;
using Qvli7KlKeR4rfKOtPBgl;
using W1873hlhVVcmuGhNe8Oy;
using eNmxyyunXeQh1wXLWtEc;
using gIhubtlKXQrn6JSo7brL;
using jlxNQplK1Tw7vZLUDoA1;
using kQfbTGlPAkL7ihPfHCCA;
using n4HLsYlhPYigWJCu8Rgd;
using qWa79LlKQlbfGd9SjI1p;
using tteBt5lKx5GBgacK4Wp9;
using x6nGDilhDFIW8iFGJhvu;
using xmQbY9lPzxGDZRFH2lmJ;

namespace DelegateMarshalling
{
    /// <summary>
    /// Stateless static class. Each factory returns a fresh object, so calls can happen in any
    /// order and share nothing.
    /// </summary>
    [Description("~A17C0D2E/4E6B17C930AF52D8")]
    internal static class DelegateStubFactory
    {
        /// <summary>
        /// Invoke call site with slot 0, both flags false and tag 0. first and second are forwarded
        /// unchanged as the third and fourth constructor arguments.
        /// </summary>
        [Description("~B84F16D3/C1B7F07A1D07AF5F")]
        public static DelegateCallSite CreateInvokeStub(Delegate callback, int first, int second)
        {
            return new DelegateCallSite(callback, CallMode.Invoke, first, second, 0, false, false, 0);
        }

        /// <summary>
        /// Same as CreateInvokeStub except the mode is CallMode.Get.
        /// </summary>
        [Description("~B84F16D3/F0B51D03AD06351D")]
        public static DelegateCallSite CreateGetStub(Delegate callback, int first, int second)
        {
            return new DelegateCallSite(callback, CallMode.Get, first, second, 0, false, false, 0);
        }

        /// <summary>
        /// Same as CreateInvokeStub except the mode is CallMode.Set.
        /// </summary>
        [Description("~B84F16D3/C965E7422FE599FB")]
        public static DelegateCallSite CreateSetStub(Delegate callback, int first, int second)
        {
            return new DelegateCallSite(callback, CallMode.Set, first, second, 0, false, false, 0);
        }

        /// <summary>
        /// Adds a caller-chosen slot as the fifth constructor argument. The flags stay false and
        /// the tag stays 0.
        /// </summary>
        [Description("~B84F16D3/3BB53C94012B27B7")]
        public static DelegateCallSite CreateInvokeStubWithSlot(Delegate callback, int first, int second, int slot)
        {
            return new DelegateCallSite(callback, CallMode.Invoke, first, second, slot, false, false, 0);
        }

        [Description("~B84F16D3/361588EFF23ECDE3")]
        public static DelegateCallSite CreateGetStubWithSlot(Delegate callback, int first, int second, int slot)
        {
            return new DelegateCallSite(callback, CallMode.Get, first, second, slot, false, false, 0);
        }

        [Description("~B84F16D3/19C3EB8237F13C97")]
        public static DelegateCallSite CreateSetStubWithSlot(Delegate callback, int first, int second, int slot)
        {
            return new DelegateCallSite(callback, CallMode.Set, first, second, slot, false, false, 0);
        }

        /// <summary>
        /// The only unchecked, untraced variants that set a nonzero tag. tag goes in the last
        /// constructor position, after the two flags.
        /// </summary>
        [Description("~B84F16D3/A8CAB87A7359F391")]
        public static DelegateCallSite CreateInvokeStubWithSlotAndTag(Delegate callback, int first, int second, int slot, int tag)
        {
            return new DelegateCallSite(callback, CallMode.Invoke, first, second, slot, false, false, tag);
        }

        [Description("~B84F16D3/83214D996FBF9718")]
        public static DelegateCallSite CreateGetStubWithSlotAndTag(Delegate callback, int first, int second, int slot, int tag)
        {
            return new DelegateCallSite(callback, CallMode.Get, first, second, slot, false, false, tag);
        }

        [Description("~B84F16D3/3F5274BD52E63251")]
        public static DelegateCallSite CreateSetStubWithSlotAndTag(Delegate callback, int first, int second, int slot, int tag)
        {
            return new DelegateCallSite(callback, CallMode.Set, first, second, slot, false, false, tag);
        }

        /// <summary>
        /// Checked variants set the first boolean (sixth argument) to true and leave the second
        /// false. Slot and tag are 0 here.
        /// </summary>
        [Description("~B84F16D3/48ECE07EE7F52AE2")]
        public static DelegateCallSite CreateInvokeStubChecked(Delegate callback, int first, int second)
        {
            return new DelegateCallSite(callback, CallMode.Invoke, first, second, 0, true, false, 0);
        }

        [Description("~B84F16D3/E3BCE7AE94ED35BC")]
        public static DelegateCallSite CreateGetStubChecked(Delegate callback, int first, int second)
        {
            return new DelegateCallSite(callback, CallMode.Get, first, second, 0, true, false, 0);
        }

        [Description("~B84F16D3/93AF61E9AE592FBC")]
        public static DelegateCallSite CreateSetStubChecked(Delegate callback, int first, int second)
        {
            return new DelegateCallSite(callback, CallMode.Set, first, second, 0, true, false, 0);
        }

        /// <summary>
        /// No checked variant takes a slot without a tag. For a slot alone, call this overload with
        /// tag 0, which yields the same arguments.
        /// </summary>
        [Description("~B84F16D3/0C8A74E9F15263BD")]
        public static DelegateCallSite CreateInvokeStubCheckedWithSlotAndTag(Delegate callback, int first, int second, int slot, int tag)
        {
            return new DelegateCallSite(callback, CallMode.Invoke, first, second, slot, true, false, tag);
        }

        [Description("~B84F16D3/91D60B3A47C5E2F8")]
        public static DelegateCallSite CreateGetStubCheckedWithSlotAndTag(Delegate callback, int first, int second, int slot, int tag)
        {
            return new DelegateCallSite(callback, CallMode.Get, first, second, slot, true, false, tag);
        }

        [Description("~B84F16D3/6F20A985D3E14C7B")]
        public static DelegateCallSite CreateSetStubCheckedWithSlotAndTag(Delegate callback, int first, int second, int slot, int tag)
        {
            return new DelegateCallSite(callback, CallMode.Set, first, second, slot, true, false, tag);
        }

        /// <summary>
        /// Traced variants set the second boolean (seventh argument) to true and the first to
        /// false. No factory sets both flags at once. None of the traced variants accepts a slot or
        /// tag, so both remain 0.
        /// </summary>
        [Description("~B84F16D3/FC2935805DB52E01")]
        public static DelegateCallSite CreateInvokeStubTraced(Delegate callback, int first, int second)
        {
            return new DelegateCallSite(callback, CallMode.Invoke, first, second, 0, false, true, 0);
        }

        [Description("~B84F16D3/1117486D5710342E")]
        public static DelegateCallSite CreateGetStubTraced(Delegate callback, int first, int second)
        {
            return new DelegateCallSite(callback, CallMode.Get, first, second, 0, false, true, 0);
        }

        [Description("~B84F16D3/B4661369A6D082A1")]
        public static DelegateCallSite CreateSetStubTraced(Delegate callback, int first, int second)
        {
            return new DelegateCallSite(callback, CallMode.Set, first, second, 0, false, true, 0);
        }

        /// <summary>
        /// Never returns. It always throws InvalidProgramException with code 30092, the same code
        /// as NotImplementedObjectStub. The long return type exists only to match a required
        /// signature.
        /// </summary>
        [Description("~B84F16D3/E9A7BAD8704EC6D4")]
        public static long NotImplementedLongStub()
        {
            throw new InvalidProgramException(NumberText.FormatInt(30092));
        }

        /// <summary>
        /// Object-returning twin of NotImplementedLongStub. It throws with the same code 30092.
        /// </summary>
        [Description("~B84F16D3/4972FB0487F03F82")]
        public static object NotImplementedObjectStub()
        {
            throw new InvalidProgramException(NumberText.FormatInt(30092));
        }

        [Description("~B84F16D3/AE91A1E1D11679B5")]
        public static ArgumentDescriptor WrapArgumentDelegate(Delegate callback)
        {
            // Type patterns are tested top to bottom and the first match wins. A type pattern
            // never matches null, so a null callback falls through to default and throws with code
            // 30091, as does any other delegate type.
            switch (callback)
            {
                case LongSupplier longSupplier:
                    return new ArgumentDescriptor(longSupplier);
                case LongAction longAction:
                    return new ArgumentDescriptor(longAction);
                case LongFunction longFunction:
                    return new ArgumentDescriptor(longFunction);
                case HandleDelegate handleDelegate:
                    return new ArgumentDescriptor(handleDelegate);
                case BufferDelegate bufferDelegate:
                    return new ArgumentDescriptor(bufferDelegate);
                case ObjectAction objectAction:
                    return new ArgumentDescriptor(objectAction);
                case ByteDelegate byteDelegate:
                    return new ArgumentDescriptor(byteDelegate);
                case ObjectPairAction objectPairAction:
                    return new ArgumentDescriptor(objectPairAction);
                default:
                    throw new InvalidProgramException(NumberText.FormatInt(30091));
            }
        }

        [Description("~B84F16D3/59C30C6689922DCB")]
        public static DependencyBundle WrapSerializedDelegate(Delegate callback)
        {
            // Accepts exactly five contract delegate types, each nested in its own container
            // class. Null or any other delegate type throws with code 30094.
            switch (callback)
            {
                case FirstContracts.FirstContract firstContract:
                    return new DependencyBundle(firstContract);
                case SecondContracts.SecondContract secondContract:
                    return new DependencyBundle(secondContract);
                case ThirdContracts.ThirdContract thirdContract:
                    return new DependencyBundle(thirdContract);
                case FourthContracts.FourthContract fourthContract:
                    return new DependencyBundle(fourthContract);
                case FifthContracts.FifthContract fifthContract:
                    return new DependencyBundle(fifthContract);
                default:
                    throw new InvalidProgramException(NumberText.FormatInt(30094));
            }
        }

        [Description("~B84F16D3/D346D2A163AF6ECC")]
        public static CompiledWrapper WrapCompiledWrapper(Delegate callback)
        {
            // Five delegate shapes map to CompiledWrapper constructor overloads. Null or an
            // unlisted delegate type throws with code 30093.
            switch (callback)
            {
                case CompiledDelegate compiledDelegate:
                    return new CompiledWrapper(compiledDelegate);
                case CompiledObjectDelegate compiledObjectDelegate:
                    return new CompiledWrapper(compiledObjectDelegate);
                case SetArrayElement setArrayElement:
                    return new CompiledWrapper(setArrayElement);
                case CompiledHandleDelegate compiledHandleDelegate:
                    return new CompiledWrapper(compiledHandleDelegate);
                case CompiledStringDelegate compiledStringDelegate:
                    return new CompiledWrapper(compiledStringDelegate);
                default:
                    throw new InvalidProgramException(NumberText.FormatInt(30093));
            }
        }

        /// <summary>
        /// typeHandle only picks which assembly's embedded resources are searched. The six arrays
        /// must be parallel, with index i of each describing the same entry as ids[i].
        /// </summary>
        [Description("~B84F16D3/0E46B5A4A5FD3028")]
        public static void LoadStubTable(RuntimeTypeHandle typeHandle, string resourceName, int[] ids, DelegateCallSite[][] callSites, ArgumentDescriptor[][] descriptors, DependencyBundle[][] bundles, object[][] constants, CompiledWrapper[][] wrappers)
        {
            // Each reference argument gets its own message code, so the code reported identifies
            // which argument was null. typeHandle is a struct and is validated later through
            // GetTypeFromHandle instead.
            Guards.ArgumentCheck.NotNull(resourceName, NumberText.FormatInt(30201));
            Guards.ArgumentCheck.NotNull(ids, NumberText.FormatInt(30194));
            Guards.ArgumentCheck.NotNull(callSites, NumberText.FormatInt(30167));
            Guards.ArgumentCheck.NotNull(descriptors, NumberText.FormatInt(30176));
            Guards.ArgumentCheck.NotNull(bundles, NumberText.FormatInt(30214));
            Guards.ArgumentCheck.NotNull(constants, NumberText.FormatInt(30205));
            Guards.ArgumentCheck.NotNull(wrappers, NumberText.FormatInt(30198));
            // All six arrays must have the length of ids. For example, ids of length 3 with
            // wrappers of length 2 throws code 30025. This happens before any resource is opened,
            // so a mismatch leaves nothing to dispose.
            if (ids.Length != callSites.Length || ids.Length != descriptors.Length || ids.Length != bundles.Length || ids.Length != constants.Length || ids.Length != wrappers.Length)
            {
                throw new InvalidProgramException(NumberText.FormatInt(30025));
            }
            // Type.GetTypeFromHandle returns null for a default RuntimeTypeHandle. That case is
            // reported as code 30022 rather than failing later with a NullReferenceException on
            // type.Assembly.
            Type type = Type.GetTypeFromHandle(typeHandle);
            if (type == null)
            {
                throw new InvalidProgramException(NumberText.FormatInt(30022));
            }
            // GetManifestResourceStream returns null when the assembly has no resource with
            // exactly this name. That case throws code 30068 before the try block, since there is
            // no stream to close.
            Stream manifestResourceStream = type.Assembly.GetManifestResourceStream(resourceName);
            if (manifestResourceStream == null)
            {
                throw new InvalidProgramException(NumberText.FormatInt(30068));
            }
            Stream input = manifestResourceStream;
            try
            {
                // The builder is created inside the try block, so the stream is still disposed if
                // the constructor throws.
                CallTableBuilder builder = new CallTableBuilder(ids, callSites, descriptors, bundles, constants, wrappers);
                // builder is passed by reference and not read after the call. The method returns
                // void, so the caller sees the outcome through the arrays it supplied.
                PackageReader.ReadPackage(input, ref builder);
            }
            finally
            {
                // Runs whether reading finishes or throws, so the resource stream is always closed
                // before the method exits.
                if (input != null)
                {
                    input.Dispose();
                }
            }
        }
    }
}

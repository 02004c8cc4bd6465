/*
 * Eight-byte native value type whose copy and destroy helpers forward to NativeModule,
 * reinterpreting its pointer as a NativeCell pointer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using avIRcJDdMG4K7AL3Wjhp;

namespace NativeLongBuffers
{
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct NativeLongBlock
	{
		private long value;

		[SpecialName]
		public unsafe static void AssignFrom(NativeLongBlock* target, NativeLongBlock* source)
		{
			// A null target skips the copy; the source pointer is passed on unchecked.
			if (target != null)
			{
				NativeModule.CopyCell((NativeCell*)target, (NativeCell*)source);
			}
		}

		[SpecialName]
		public unsafe static void Destroy(NativeLongBlock* target)
		{
			NativeModule.DestroyCell((NativeCell*)target);
		}
	}
}

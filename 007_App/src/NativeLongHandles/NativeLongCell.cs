/*
 * Eight-byte native value type; its copy and destroy helpers reinterpret the pointer as NativeCell
 * and call NativeModule.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using avIRcJDdMG4K7AL3Wjhp;

namespace NativeLongHandles
{
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct NativeLongCell
	{
		private long value;

		[SpecialName]
		public unsafe static void AssignFrom(NativeLongCell* target, NativeLongCell* source)
		{
			// Copying into a null target does nothing; the source is not checked here.
			if (target != null)
			{
				NativeModule.CopyCell((NativeCell*)target, (NativeCell*)source);
			}
		}

		[SpecialName]
		public unsafe static void Destroy(NativeLongCell* target)
		{
			NativeModule.DestroyCell((NativeCell*)target);
		}
	}
}

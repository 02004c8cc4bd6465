/*
 * Swaps the object held in each of many native-backed slots for a new one and releases the old
 * one. Each Replace method takes a pointer to a native block, casts it to the block type that its
 * resolver and setter accept, and reads the current target. If that target is the same reference
 * as the new object, nothing happens; otherwise the old target is disposed when present and the
 * new object is stored. Four slots read through typed resolvers and dispose through IDisposable,
 * and one of those stores through SetChoiceValueHandleTarget. Disposal must come before the store,
 * because the object to dispose is read back from the slot.
 */
using msclr;
using HandleNamespace31;
using HandleNamespace32;
using HandleNamespace34;
using HandleNamespace35;
using HandleNamespace36;
using HandleNamespace37;
using HandleNamespace38;
using HandleNamespace39;
using HandleNamespace40;
using HandleNamespace41;
using HandleNamespace42;
using HandleNamespace43;
using HandleNamespace44;
using HandleNamespace45;
using HandleNamespace47;
using HandleNamespace48;
using HandleNamespace49;
using HandleNamespace50;
using HandleNamespace52;
using HandleNamespace53;
using HandleNamespace54;
using HandleNamespace55;
using HandleNamespace56;
using HandleNamespace57;
using HandleNamespace58;
using HandleNamespace59;
using HandleNamespace60;
using HandleNamespace61;
using HandleNamespace62;
using HandleNamespace63;
using HandleNamespace65;
using HandleNamespace66;
using HandleNamespace67;
using HandleNamespace68;
using HandleNamespace69;
using HandleNamespace70;
using HandleNamespace71;
using HandleNamespace72;
using HandleNamespace73;
using HandleNamespace74;
using HandleNamespace75;
using HandleNamespace76;
using EvsValues.Values;

internal partial class Module1
{
	/// <summary>
	/// Every method below follows this rule. If the slot holds A and the call passes B, A.Dispose()
	/// runs and SetHandleTarget receives B. If the call passes B again, the reference test matches
	/// and B stays alive. If the call passes null, B is disposed and SetHandleTarget receives null.
	/// If the slot is empty and null is passed, nothing runs.
	/// </summary>
	internal static unsafe void ReplaceOneSlot(msclr.NativeBlock118* handle, HandleNamespace31.HandleType31 _new_ptr)
	{
		// The identity test stops a repeated call with the already-stored object from disposing it
		// and then storing a disposed object back into the slot.
		if (!ReferenceEquals(ResolveHandleTarget((Block23*)handle), _new_ptr))
		{
			// An empty slot skips disposal but still reaches the store, so the first assignment
			// into a slot needs no separate path.
			if (ResolveHandleTarget((Block23*)handle) is not null)
			{
				// The slot is read again into a local. The null test below applies to this read,
				// and Dispose is called on it.
				HandleNamespace31.HandleType31 current = ResolveHandleTarget((Block23*)handle);
				if (current is not null)
				{
					// If Dispose throws, SetHandleTarget is never reached and the slot keeps
					// pointing at the object that failed to dispose.
					current.Dispose();
				}
			}
			// The write uses the same cast as the reads above, so it lands in the slot that was
			// just checked and released. If this ran before disposal, the read above would return
			// _new_ptr and dispose it instead.
			SetHandleTarget((Block23*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// After this returns, the slot holds _new_ptr and a later call with a different object
	/// disposes it. If the caller disposes it elsewhere while it is stored, the slot is left
	/// holding a disposed object.
	/// </summary>
	internal static unsafe void ReplaceTwoSlot(msclr.NativeBlock008* handle, HandleNamespace32.HandleType32 _new_ptr)
	{
		// Only reference identity decides here. Two distinct objects that compare equal still
		// cause the stored one to be disposed and replaced.
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock26*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock26*)handle) is not null)
			{
				HandleNamespace32.HandleType32 current = ResolveHandleTarget((RawBlock26*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock26*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// The parameter type carries its full namespace, so it compiles without a matching using
	/// directive at the top.
	/// </summary>
	internal static unsafe void ReplaceThreeSlot(msclr.NativeBlock060* handle, HandleNamespace33.HandleTargetType _new_ptr)
	{
		// Passing null while the slot holds an object disposes that object and hands null to
		// SetHandleTarget, which is how this slot is cleared.
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock78*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock78*)handle) is not null)
			{
				HandleNamespace33.HandleTargetType current = ResolveHandleTarget((RawBlock78*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock78*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// All three reads and the write cast the pointer to RawBlock44. Changing one cast without the
	/// others would check one slot and write another.
	/// </summary>
	internal static unsafe void ReplaceFourSlot(msclr.NativeBlock026* handle, HandleNamespace34.HandleType34 _new_ptr)
	{
		// Up to three resolver calls happen per replacement. The method assumes they all see the
		// same target, and it takes no lock of its own.
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock44*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock44*)handle) is not null)
			{
				HandleNamespace34.HandleType34 current = ResolveHandleTarget((RawBlock44*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock44*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same compare, dispose and store order, with the pointer read as RawBlock99.
	/// </summary>
	internal static unsafe void ReplaceFiveSlot(msclr.NativeBlock079* handle, HandleNamespace35.HandleType35 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock99*)handle), _new_ptr))
		{
			// When the slot is empty, the local read and Dispose are skipped and control goes
			// straight to the store.
			if (ResolveHandleTarget((RawBlock99*)handle) is not null)
			{
				HandleNamespace35.HandleType35 current = ResolveHandleTarget((RawBlock99*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock99*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Handing in the object already stored makes this a no-op: no dispose and no write.
	/// </summary>
	internal static unsafe void ReplaceSixSlot(msclr.NativeBlock016* handle, HandleNamespace36.HandleType36 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock34*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock34*)handle) is not null)
			{
				// Disposal uses this fresh read of the slot, not _new_ptr, so the incoming object
				// is untouched until it is stored.
				HandleNamespace36.HandleType36 current = ResolveHandleTarget((RawBlock34*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock34*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// The slot keeps no count of how many times an object was stored. One replacement disposes it
	/// once.
	/// </summary>
	internal static unsafe void ReplaceSevenSlot(msclr.NativeBlock015* handle, HandleNamespace37.HandleType37 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock33*)handle), _new_ptr))
		{
			// Skipping this branch on an empty slot means the first call into a fresh slot
			// performs only the store.
			if (ResolveHandleTarget((RawBlock33*)handle) is not null)
			{
				HandleNamespace37.HandleType37 current = ResolveHandleTarget((RawBlock33*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock33*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// The pointer type in the signature differs from the block type used for every slot access, so
	/// each access goes through the RawBlock36 cast.
	/// </summary>
	internal static unsafe void ReplaceEightSlot(msclr.NativeBlock018* handle, HandleNamespace38.HandleType38 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock36*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock36*)handle) is not null)
			{
				HandleNamespace38.HandleType38 current = ResolveHandleTarget((RawBlock36*)handle);
				if (current is not null)
				{
					// An exception here leaves the slot unchanged, because the store below has not
					// happened yet.
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock36*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap rule for HandleType39. Ownership of the stored object passes to the slot until the
	/// next differing call.
	/// </summary>
	internal static unsafe void ReplaceNineSlot(msclr.NativeBlock017* handle, HandleNamespace39.HandleType39 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock35*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock35*)handle) is not null)
			{
				HandleNamespace39.HandleType39 current = ResolveHandleTarget((RawBlock35*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			// Storing null through this line is allowed by the code path and leaves the slot empty
			// for the next call's null check.
			SetHandleTarget((RawBlock35*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// The check, disposal and store run in sequence with nothing in between, so no call to this
	/// method ever finds a disposed object in its own slot.
	/// </summary>
	internal static unsafe void ReplaceTenSlot(msclr.NativeBlock048* handle, HandleNamespace40.HandleType40 _new_ptr)
	{
		// For example, if A is stored and A is passed in, ReferenceEquals returns true and the
		// body is skipped entirely.
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock66*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock66*)handle) is not null)
			{
				HandleNamespace40.HandleType40 current = ResolveHandleTarget((RawBlock66*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock66*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same rule for HandleType41 through RawBlock65. The new object is never disposed by the call
	/// that stores it.
	/// </summary>
	internal static unsafe void ReplaceElevenSlot(msclr.NativeBlock047* handle, HandleNamespace41.HandleType41 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock65*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock65*)handle) is not null)
			{
				// The second read gives the null test a local to work on, so Dispose is called on
				// a value that was just checked.
				HandleNamespace41.HandleType41 current = ResolveHandleTarget((RawBlock65*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock65*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Replacing A with B and then B with A disposes A on the first call and B on the second. The
	/// slot then holds A after A was disposed.
	/// </summary>
	internal static unsafe void ReplaceTwelveSlot(msclr.NativeBlock029* handle, HandleNamespace42.HandleType42 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock47*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock47*)handle) is not null)
			{
				HandleNamespace42.HandleType42 current = ResolveHandleTarget((RawBlock47*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			// The write happens only inside the identity branch, so an unchanged slot sees no
			// store.
			SetHandleTarget((RawBlock47*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType43. The pointer is read as RawBlock49 for every access.
	/// </summary>
	internal static unsafe void ReplaceThirteenSlot(msclr.NativeBlock031* handle, HandleNamespace43.HandleType43 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock49*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock49*)handle) is not null)
			{
				HandleNamespace43.HandleType43 current = ResolveHandleTarget((RawBlock49*)handle);
				if (current is not null)
				{
					// Dispose runs on the outgoing object only. _new_ptr is never disposed here.
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock49*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType44 through RawBlock48. A null slot with a non-null argument stores
	/// without disposing anything.
	/// </summary>
	internal static unsafe void ReplaceFourteenSlot(msclr.NativeBlock030* handle, HandleNamespace44.HandleType44 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock48*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock48*)handle) is not null)
			{
				HandleNamespace44.HandleType44 current = ResolveHandleTarget((RawBlock48*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			// This store happens whether or not the slot was empty beforehand.
			SetHandleTarget((RawBlock48*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType45, with the pointer cast to RawBlock103.
	/// </summary>
	internal static unsafe void ReplaceFifteenSlot(msclr.NativeBlock083* handle, HandleNamespace45.HandleType45 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock103*)handle), _new_ptr))
		{
			// Reading the slot here rather than reusing the first read means the target is fetched
			// again before disposal.
			if (ResolveHandleTarget((RawBlock103*)handle) is not null)
			{
				HandleNamespace45.HandleType45 current = ResolveHandleTarget((RawBlock103*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock103*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// This slot reads through ResolveMinMaxChangeValue instead of ResolveHandleTarget, but it
	/// still stores through the shared SetHandleTarget.
	/// </summary>
	internal static unsafe void ReplaceSixteenSlot(msclr.NativeBlock082* handle, EvsValues.Values.MinMaxChangeValue _new_ptr)
	{
		if (!ReferenceEquals(ResolveMinMaxChangeValue((RawBlock102*)handle), _new_ptr))
		{
			if (ResolveMinMaxChangeValue((RawBlock102*)handle) is not null)
			{
				EvsValues.Values.MinMaxChangeValue minMaxChangeValue = ResolveMinMaxChangeValue((RawBlock102*)handle);
				// Dispose is reached through the System.IDisposable cast, which works whether the
				// type implements the interface publicly or explicitly.
				if (minMaxChangeValue is not null)
				{
					((System.IDisposable)minMaxChangeValue).Dispose();
				}
			}
			// The typed resolver and this setter both use RawBlock102, so the value that was just
			// disposed is the one being overwritten.
			SetHandleTarget((RawBlock102*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType47 through RawBlock63.
	/// </summary>
	internal static unsafe void ReplaceSeventeenSlot(msclr.NativeBlock045* handle, HandleNamespace47.HandleType47 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock63*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock63*)handle) is not null)
			{
				HandleNamespace47.HandleType47 current = ResolveHandleTarget((RawBlock63*)handle);
				if (current is not null)
				{
					// Because disposal comes first, the slot briefly refers to a disposed object
					// until the next line replaces it.
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock63*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType48 through RawBlock62. A repeated argument leaves the slot and its
	/// object untouched.
	/// </summary>
	internal static unsafe void ReplaceEighteenSlot(msclr.NativeBlock044* handle, HandleNamespace48.HandleType48 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock62*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock62*)handle) is not null)
			{
				HandleNamespace48.HandleType48 current = ResolveHandleTarget((RawBlock62*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock62*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType49 through RawBlock72.
	/// </summary>
	internal static unsafe void ReplaceNineteenSlot(msclr.NativeBlock054* handle, HandleNamespace49.HandleType49 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock72*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock72*)handle) is not null)
			{
				HandleNamespace49.HandleType49 current = ResolveHandleTarget((RawBlock72*)handle);
				if (current is not null)
				{
					// The outgoing object is disposed here and nowhere else in this method.
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock72*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType50 through RawBlock76. If both the slot and the argument are null,
	/// nothing runs.
	/// </summary>
	internal static unsafe void ReplaceTwentySlot(msclr.NativeBlock058* handle, HandleNamespace50.HandleType50 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock76*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock76*)handle) is not null)
			{
				HandleNamespace50.HandleType50 current = ResolveHandleTarget((RawBlock76*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock76*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// The FootDefinitionValue slot has its own typed resolver, but it shares SetHandleTarget for
	/// the write.
	/// </summary>
	internal static unsafe void ReplaceTwentyOneSlot(msclr.NativeBlock059* handle, EvsValues.Values.FootDefinitionValue _new_ptr)
	{
		if (!ReferenceEquals(ResolveFootDefinitionValue((RawBlock77*)handle), _new_ptr))
		{
			if (ResolveFootDefinitionValue((RawBlock77*)handle) is not null)
			{
				EvsValues.Values.FootDefinitionValue footDefinitionValue = ResolveFootDefinitionValue((RawBlock77*)handle);
				// The cast to System.IDisposable mirrors the other typed slots, so Dispose is
				// called through the interface.
				if (footDefinitionValue is not null)
				{
					((System.IDisposable)footDefinitionValue).Dispose();
				}
			}
			SetHandleTarget((RawBlock77*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType52 through RawBlock55.
	/// </summary>
	internal static unsafe void ReplaceTwentyTwoSlot(msclr.NativeBlock037* handle, HandleNamespace52.HandleType52 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock55*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock55*)handle) is not null)
			{
				HandleNamespace52.HandleType52 current = ResolveHandleTarget((RawBlock55*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			// Only reached when the stored reference differs from _new_ptr.
			SetHandleTarget((RawBlock55*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType53 through RawBlock42.
	/// </summary>
	internal static unsafe void ReplaceTwentyThreeSlot(msclr.NativeBlock024* handle, HandleNamespace53.HandleType53 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock42*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock42*)handle) is not null)
			{
				HandleNamespace53.HandleType53 current = ResolveHandleTarget((RawBlock42*)handle);
				if (current is not null)
				{
					// If Dispose throws, the old object stays in the slot and _new_ptr is not
					// stored.
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock42*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType54 through RawBlock43.
	/// </summary>
	internal static unsafe void ReplaceTwentyFourSlot(msclr.NativeBlock025* handle, HandleNamespace54.HandleType54 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock43*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock43*)handle) is not null)
			{
				HandleNamespace54.HandleType54 current = ResolveHandleTarget((RawBlock43*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock43*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType55 through RawBlock40.
	/// </summary>
	internal static unsafe void ReplaceTwentyFiveSlot(msclr.NativeBlock022* handle, HandleNamespace55.HandleType55 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock40*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock40*)handle) is not null)
			{
				HandleNamespace55.HandleType55 current = ResolveHandleTarget((RawBlock40*)handle);
				if (current is not null)
				{
					// This disposes the previous occupant. The caller keeps no reference from this
					// method to the old object.
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock40*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType56 through RawBlock41.
	/// </summary>
	internal static unsafe void ReplaceTwentySixSlot(msclr.NativeBlock023* handle, HandleNamespace56.HandleType56 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock41*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock41*)handle) is not null)
			{
				HandleNamespace56.HandleType56 current = ResolveHandleTarget((RawBlock41*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock41*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType57 through RawBlock25.
	/// </summary>
	internal static unsafe void ReplaceTwentySevenSlot(msclr.NativeBlock007* handle, HandleNamespace57.HandleType57 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock25*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock25*)handle) is not null)
			{
				HandleNamespace57.HandleType57 current = ResolveHandleTarget((RawBlock25*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock25*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// This slot's pointer is cast to Block35, not to a RawBlock type, but the compare, dispose and
	/// store order is unchanged.
	/// </summary>
	internal static unsafe void ReplaceTwentyEightSlot(msclr.NativeSlotTwentyEight* handle, HandleNamespace58.HandleType58 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((Block35*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((Block35*)handle) is not null)
			{
				HandleNamespace58.HandleType58 current = ResolveHandleTarget((Block35*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((Block35*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType59, with the pointer cast to Block37 for every access.
	/// </summary>
	internal static unsafe void ReplaceTwentyNineSlot(msclr.NativeSlotTwentyNine* handle, HandleNamespace59.HandleType59 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((Block37*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((Block37*)handle) is not null)
			{
				HandleNamespace59.HandleType59 current = ResolveHandleTarget((Block37*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((Block37*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType60 through RawBlock116.
	/// </summary>
	internal static unsafe void ReplaceThirtySlot(msclr.NativeBlock096* handle, HandleNamespace60.HandleType60 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock116*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock116*)handle) is not null)
			{
				HandleNamespace60.HandleType60 current = ResolveHandleTarget((RawBlock116*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock116*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType61 through Block36.
	/// </summary>
	internal static unsafe void ReplaceThirtyOneSlot(msclr.NativeSlotThirtyOne* handle, HandleNamespace61.HandleType61 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((Block36*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((Block36*)handle) is not null)
			{
				HandleNamespace61.HandleType61 current = ResolveHandleTarget((Block36*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((Block36*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType62 through Block38.
	/// </summary>
	internal static unsafe void ReplaceThirtyTwoSlot(msclr.NativeSlotThirtyTwo* handle, HandleNamespace62.HandleType62 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((Block38*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((Block38*)handle) is not null)
			{
				HandleNamespace62.HandleType62 current = ResolveHandleTarget((Block38*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((Block38*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType63 through Block25.
	/// </summary>
	internal static unsafe void ReplaceThirtyThreeSlot(msclr.NativeBlock120* handle, HandleNamespace63.HandleType63 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((Block25*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((Block25*)handle) is not null)
			{
				HandleNamespace63.HandleType63 current = ResolveHandleTarget((Block25*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((Block25*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// The SubsetValue slot reads through ResolveSubsetValue on a Block24 cast and disposes through
	/// the IDisposable interface.
	/// </summary>
	internal static unsafe void ReplaceThirtyFourSlot(msclr.NativeBlock119* handle, EvsValues.Values.SubsetValue _new_ptr)
	{
		if (!ReferenceEquals(ResolveSubsetValue((Block24*)handle), _new_ptr))
		{
			if (ResolveSubsetValue((Block24*)handle) is not null)
			{
				EvsValues.Values.SubsetValue subsetValue = ResolveSubsetValue((Block24*)handle);
				if (subsetValue is not null)
				{
					((System.IDisposable)subsetValue).Dispose();
				}
			}
			// Storing after disposal keeps the typed read above from ever returning _new_ptr for
			// disposal.
			SetHandleTarget((Block24*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType65 through RawBlock80.
	/// </summary>
	internal static unsafe void ReplaceThirtyFiveSlot(msclr.NativeBlock062* handle, HandleNamespace65.HandleType65 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock80*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock80*)handle) is not null)
			{
				HandleNamespace65.HandleType65 current = ResolveHandleTarget((RawBlock80*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock80*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType66 through RawBlock79.
	/// </summary>
	internal static unsafe void ReplaceThirtySixSlot(msclr.NativeBlock061* handle, HandleNamespace66.HandleType66 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock79*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock79*)handle) is not null)
			{
				HandleNamespace66.HandleType66 current = ResolveHandleTarget((RawBlock79*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock79*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType67 through RawBlock88.
	/// </summary>
	internal static unsafe void ReplaceThirtySevenSlot(msclr.NativeBlock069* handle, HandleNamespace67.HandleType67 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock88*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock88*)handle) is not null)
			{
				HandleNamespace67.HandleType67 current = ResolveHandleTarget((RawBlock88*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock88*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType68 through RawBlock89.
	/// </summary>
	internal static unsafe void ReplaceThirtyEightSlot(msclr.NativeBlock070* handle, HandleNamespace68.HandleType68 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock89*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock89*)handle) is not null)
			{
				HandleNamespace68.HandleType68 current = ResolveHandleTarget((RawBlock89*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock89*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType69 through Block21.
	/// </summary>
	internal static unsafe void ReplaceThirtyNineSlot(msclr.NativeBlock116* handle, HandleNamespace69.HandleType69 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((Block21*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((Block21*)handle) is not null)
			{
				HandleNamespace69.HandleType69 current = ResolveHandleTarget((Block21*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((Block21*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap for HandleType70 through Block22.
	/// </summary>
	internal static unsafe void ReplaceFortySlot(msclr.NativeBlock117* handle, HandleNamespace70.HandleType70 _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((Block22*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((Block22*)handle) is not null)
			{
				HandleNamespace70.HandleType70 current = ResolveHandleTarget((Block22*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((Block22*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// This is the double instantiation of HandleType71. It is read through RawBlock12, while the
	/// int instantiation uses RawBlock13.
	/// </summary>
	internal static unsafe void ReplaceFortyOneSlot(msclr.NativeSlotFortyOne* handle, HandleNamespace71.HandleType71<double> _new_ptr)
	{
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock12*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock12*)handle) is not null)
			{
				HandleNamespace71.HandleType71<double> current = ResolveHandleTarget((RawBlock12*)handle);
				if (current is not null)
				{
					// Disposes only the double-typed occupant of this slot.
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock12*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap rule. Storing goes through SetHandleTarget, and the
	/// dispose-first order stays the same.
	/// </summary>
	internal static unsafe void ReplaceFortyTwoSlot(msclr.NativeBlock072* handle, HandleNamespace72.HandleType72 _new_ptr)
	{
		// Reads go through a RawBlock91 cast. Passing the stored object again changes nothing.
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock91*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock91*)handle) is not null)
			{
				HandleNamespace72.HandleType72 current = ResolveHandleTarget((RawBlock91*)handle);
				if (current is not null)
				{
					// A throw here leaves the old object stored and _new_ptr unstored.
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock91*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap rule. Storing goes through SetHandleTarget, with the same dispose-first order.
	/// </summary>
	internal static unsafe void ReplaceFortyThreeSlot(msclr.NativeBlock071* handle, HandleNamespace73.HandleType73 _new_ptr)
	{
		// Reads go through a RawBlock90 cast for the identity test and both fetches.
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock90*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock90*)handle) is not null)
			{
				HandleNamespace73.HandleType73 current = ResolveHandleTarget((RawBlock90*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock90*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Slot for HandleType71&lt;int&gt;, kept apart from the &lt;double&gt; slot in
	/// ReplaceFortyOneSlot. Storing goes through SetHandleTarget.
	/// </summary>
	internal static unsafe void ReplaceFortyFourSlot(msclr.NativeSlotFortyFour* handle, HandleNamespace71.HandleType71<int> _new_ptr)
	{
		// Using RawBlock13 here, against RawBlock12 in the double variant, keeps the int and
		// double targets in separate slots.
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock13*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock13*)handle) is not null)
			{
				HandleNamespace71.HandleType71<int> current = ResolveHandleTarget((RawBlock13*)handle);
				if (current is not null)
				{
					// Only the int-typed occupant is disposed. The double slot is not read by this
					// method.
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock13*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap rule. Storing goes through SetHandleTarget, with the same dispose-first order.
	/// </summary>
	internal static unsafe void ReplaceFortyFiveSlot(msclr.NativeBlock077* handle, HandleNamespace74.HandleType74 _new_ptr)
	{
		// Reads go through a RawBlock97 cast.
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock97*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock97*)handle) is not null)
			{
				HandleNamespace74.HandleType74 current = ResolveHandleTarget((RawBlock97*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			// The write uses the same RawBlock97 cast as the reads.
			SetHandleTarget((RawBlock97*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap rule. Storing goes through SetHandleTarget, with the same dispose-first order.
	/// </summary>
	internal static unsafe void ReplaceFortySixSlot(msclr.NativeBlock009* handle, HandleNamespace75.HandleType75 _new_ptr)
	{
		// Reads go through a RawBlock27 cast. A null argument clears the slot after disposing its
		// occupant.
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock27*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock27*)handle) is not null)
			{
				HandleNamespace75.HandleType75 current = ResolveHandleTarget((RawBlock27*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			SetHandleTarget((RawBlock27*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// Same swap rule. Storing goes through SetHandleTarget, with the same dispose-first order.
	/// </summary>
	internal static unsafe void ReplaceFortySevenSlot(msclr.NativeBlock011* handle, HandleNamespace76.HandleType76 _new_ptr)
	{
		// Reads go through a RawBlock29 cast.
		if (!ReferenceEquals(ResolveHandleTarget((RawBlock29*)handle), _new_ptr))
		{
			if (ResolveHandleTarget((RawBlock29*)handle) is not null)
			{
				HandleNamespace76.HandleType76 current = ResolveHandleTarget((RawBlock29*)handle);
				if (current is not null)
				{
					current.Dispose();
				}
			}
			// The store happens only after the old occupant has been disposed.
			SetHandleTarget((RawBlock29*)handle, _new_ptr);
		}
	}

	/// <summary>
	/// This is the only slot that stores through SetChoiceValueHandleTarget instead of
	/// SetHandleTarget. Its reads go through ResolveChoiceValue.
	/// </summary>
	internal static unsafe void ReplaceFortyEightSlot(msclr.NativeBlock010* handle, EvsValues.Values.ChoiceValue _new_ptr)
	{
		if (!ReferenceEquals(ResolveChoiceValue((RawBlock28*)handle), _new_ptr))
		{
			if (ResolveChoiceValue((RawBlock28*)handle) is not null)
			{
				// The typed read gives a ChoiceValue local, which is disposed through the
				// IDisposable interface below.
				EvsValues.Values.ChoiceValue choiceValue = ResolveChoiceValue((RawBlock28*)handle);
				if (choiceValue is not null)
				{
					((System.IDisposable)choiceValue).Dispose();
				}
			}
			// Both the typed reader and this dedicated setter use RawBlock28, so the disposed
			// value and the overwritten value are the same.
			SetChoiceValueHandleTarget((RawBlock28*)handle, _new_ptr);
		}
	}
}

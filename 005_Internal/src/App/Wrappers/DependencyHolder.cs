/*
 * Holds one dependency out of five possible kinds, picked by which constructor overload is called.
 * The other four readonly fields keep their default value for the object's lifetime.
 */
#pragma warning disable
using System.ComponentModel;

namespace App.Wrappers;

[Description("~A17C0D2E/83A029BF8791995B")]
internal sealed class DependencyHolder
{
	private readonly LengthArrayFactory settingsSource;

	private readonly IndexedElementGetter activeRequest;

	private readonly CallSource callSource;

	private readonly LoopSource loopSource;

	private readonly TupleSource profile;

	/// <summary>
	/// Each overload calls EnsureLoaded before it stores its argument.
	/// </summary>
	public DependencyHolder(LengthArrayFactory o)
	{
		Bootstrap.Initializer.EnsureLoaded();
		settingsSource = o;
	}

	public DependencyHolder(IndexedElementGetter o)
	{
		Bootstrap.Initializer.EnsureLoaded();
		activeRequest = o;
	}

	public DependencyHolder(CallSource o)
	{
		Bootstrap.Initializer.EnsureLoaded();
		callSource = o;
	}

	public DependencyHolder(LoopSource o)
	{
		Bootstrap.Initializer.EnsureLoaded();
		loopSource = o;
	}

	public DependencyHolder(TupleSource o)
	{
		Bootstrap.Initializer.EnsureLoaded();
		profile = o;
	}

	/// <summary>
	/// Each getter returns its field as stored, so only the getter matching the constructor that
	/// was used gives a non-default value.
	/// </summary>
	internal LengthArrayFactory GetSettingsSource()
	{
		return settingsSource;
	}

	internal IndexedElementGetter GetActiveRequest()
	{
		return activeRequest;
	}

	internal CallSource GetCallSource()
	{
		return callSource;
	}

	internal LoopSource GetLoopSource()
	{
		return loopSource;
	}

	internal TupleSource GetProfile()
	{
		return profile;
	}
}

#pragma warning disable
using System.ComponentModel;

namespace App.Wrappers;

[Description("~A17C0D2E/83A029BF8791995B")]
internal sealed class DependencyHolder
{
	private readonly Signature06.LengthArrayFactory settingsSource;

	private readonly Signature03.IndexedElementGetter activeRequest;

	private readonly l5xDNiugh8s8i9FN55Ll.CallSource callSource;

	private readonly vrAT9fug0XZIQGxg9vX5.LoopSource loopSource;

	private readonly mhmFWrugvDOu9QymBr5D.TupleSource profile;

	public DependencyHolder(Signature06.LengthArrayFactory o)
	{
		Bootstrap.Initializer.EnsureLoaded();
		settingsSource = o;
	}

	public DependencyHolder(Signature03.IndexedElementGetter o)
	{
		Bootstrap.Initializer.EnsureLoaded();
		activeRequest = o;
	}

	public DependencyHolder(l5xDNiugh8s8i9FN55Ll.CallSource o)
	{
		Bootstrap.Initializer.EnsureLoaded();
		callSource = o;
	}

	public DependencyHolder(vrAT9fug0XZIQGxg9vX5.LoopSource o)
	{
		Bootstrap.Initializer.EnsureLoaded();
		loopSource = o;
	}

	public DependencyHolder(mhmFWrugvDOu9QymBr5D.TupleSource o)
	{
		Bootstrap.Initializer.EnsureLoaded();
		profile = o;
	}

	/// <summary>
	/// Each getter returns the default unless the instance was built with that kind, so callers
	/// must ask for the kind they supplied.
	/// </summary>
	internal Signature06.LengthArrayFactory GetSettingsSource()
	{
		return settingsSource;
	}

	internal Signature03.IndexedElementGetter GetActiveRequest()
	{
		return activeRequest;
	}

	internal l5xDNiugh8s8i9FN55Ll.CallSource GetCallSource()
	{
		return callSource;
	}

	internal vrAT9fug0XZIQGxg9vX5.LoopSource GetLoopSource()
	{
		return loopSource;
	}

	internal mhmFWrugvDOu9QymBr5D.TupleSource GetProfile()
	{
		return profile;
	}
}

using System.Collections.Generic;

/// <summary>
/// Base of the analytics adapters; PluginManager.analytics is one of them.
/// </summary>
public abstract class IAnalyticsAdapter
{
	public abstract void Init();

	public abstract void TrackEvent(eEvent e, bool timed = false);

	public abstract void TrackEvent(eEvent e, Dictionary<string, string> par, bool timed = false);
}

using System;

/// <summary>
/// The shop's tab: 0 for card skins, 1 for cheers.
/// </summary>
public static class TabGemSorter
{
	private static int _tab;

	public static event Action OnTabChaged;

	public static int Tab
	{
		get { return _tab; }
		set
		{
			if (_tab == value)
				return;
			_tab = value;
			if (OnTabChaged != null)
				OnTabChaged();
		}
	}
}

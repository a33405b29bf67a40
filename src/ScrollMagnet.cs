using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While enabled, eases the shop's horizontal scroll to page Target; the page it settles on becomes
/// the shop's tab.
/// </summary>
public class ScrollMagnet : MonoBehaviour
{
	public ScrollRect Scroll;
	public int Target;
	public float Speed = 8f;

	void Update()
	{
		Vector2 pos = Scroll.normalizedPosition;
		pos.x = Mathf.Lerp(pos.x, Target, Time.unscaledDeltaTime * Speed);
		if (Mathf.Abs(pos.x - Target) < 0.01f)
		{
			pos.x = Target;
			TabGemSorter.Tab = Target;
		}
		Scroll.normalizedPosition = pos;
	}
}

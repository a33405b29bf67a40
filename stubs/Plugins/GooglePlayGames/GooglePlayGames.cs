// Stand-in for the namespaces GooglePlayGames and OptionalGUI that GameController.cs opens; the
// game calls nothing in them.
namespace GooglePlayGames
{
	public class PlayGamesPlatform { }
}

namespace OptionalGUI
{
	public class OptionalGUIMarker { }
}

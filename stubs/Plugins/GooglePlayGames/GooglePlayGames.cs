// Stand-in for the namespace GooglePlayGames that GameController.cs opens; the game calls nothing
// in it.
namespace GooglePlayGames
{
	public class PlayGamesPlatform { }
}

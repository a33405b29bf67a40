/// <summary>
/// Progress loaded from the server, which GameController.Player merges into the local profile.
/// </summary>
public static class Preloader
{
	public static OnlinePlayer PlayerData;
}

/// <summary>
/// The project's names and store products.
/// </summary>
public static class PBProjectProperties {

	public const string AppTitle = "Maze Game";
	public const string CompanyURL = "www.example.com";

	//	[0] removes ads, [1] gives 25 stars.
	public static string[] AllPurchaseTokens = { "com.example.mazegame.removeads", "com.example.mazegame.stars25" };

	public static bool CheatMode = false;
}

using System;

using UnityEngine.Advertisements;

/// <summary>
/// The game's host: does the engine's part. Starts Unity Ads as the engine does when ads are on,
/// loads the scene "game" and runs it at 60 frames a second on commands read one a line.
/// </summary>
public static class Program {
	public static void Main() {
		Advertisement.Initialize( "glory-hole", true );
		GameScene.Start();
		string line;
		while ( ( line = Console.ReadLine() ) != null ) {
			GameScene.Command( line );
		}
	}
}

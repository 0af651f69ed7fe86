// Stand-in for the leaderboard and sign-in service: a submitted score is written to the console.
using System;

public class GooglePlayManager {
	public static GooglePlayManager instance = new GooglePlayManager();

	public void SubmitScoreById(string leaderboardId, long score) {
		Console.WriteLine("Leaderboard " + leaderboardId + ": score " + score + " submitted");
	}
}

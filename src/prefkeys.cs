/*
 * Builds score keys: GetLevel(3) returns "GameScore3" from the shared prefix.
 */
using UnityEngine;

public class prefkeys  {

	public const string gameScoreKey = "GameScore";


	public static string GetLevel(int _score) {
		return gameScoreKey+ _score.ToString();
	}
}

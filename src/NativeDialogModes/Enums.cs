/*
 * Declares three enums: leaderboard operations, menu views and, in the NativeDialogModes
 * namespace, two dialog modes.
 */
using UnityEngine;

public enum LeaderBoardFunction
{
    SaveAndFetch,
	AddUser,
    SaveScoreState,
	FetchLeaderBoards,
	FetchGlobalLeaderBoard,
	FetchFriendsLeaderBoard,
}

public enum MenuView
{
    MainMenu,
	Levels,
	Settings,
	DifficultyLevel,
	GlobalLeaderBoard,
	FriendsLeaderBoard,
}



namespace NativeDialogModes
{
	public enum eModes
	{
		WEBVIEW_DIALOG_MODE,
		FAST_APP_SWITCH_SHARE_DIALOG
	}
}

/*
 * Shared enums for dialog states, menu screens and voice samples. Each starts at 0 and the later
 * members count up in order, so inserting a member shifts the values of those after it.
 */
using UnityEngine;

[System.Serializable]
public enum GameDlgState
{
	None = 0,
	GameHUD,
	Tutorial,
	Control,
	Pause,
	Result,
	Fail,
	PayAll,
	PayReborn,
	PayBoost,
	PayTeleport,
	PayShield,
}

[System.Serializable]
public enum MenuState
{
	MainMenu = 0,
	SinglePlayerMap,
	Settings,
	Credits,
	CharacterSelect,
	LevelDetails,
	HelpScreen,
	QuitDlg,
	DailyRewardDlg,
	TimeModeDlg,
	ResetDlg,
	UnlockSceneDlg,
	RemoveAdDlg,
	UnlockCharacterDlg,
	EndlessLevelDetails,
	SalesPromotionDlg,
	Store,
}

[System.Serializable]
public enum VoiceSample
{
	Win = 0,
	Hurt,
	Lose,
	Jump,
	Falling,
	Imbalanced,
}

/*
 * Defines bit-flag kinds for registered screen UI. Both enums share the same scene-change value.
 */
using UnityEngine;

public enum ScreenUIRegisterType
{
	None		= 0x00000000,
	Common		= 0x00000001,
	SceneChange	= 0x00000400,
}

public enum ScreenUIType
{
	None			= 0x00000000,
	NowLoading		= 0x00000001,
	Loading			= 0x00000002,
	Downloading		= 0x00000004,
	Initializing	= 0x00000008,

	SceneChange		= (int)ScreenUIRegisterType.SceneChange,
}

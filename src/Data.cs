/*
 * Serializable structs for per-level lock state and score grids, and for the player's mute and
 * joystick settings.
 */
using System;

[Serializable]
internal struct LevelDataList
{
	internal LevelData[] levels;
}

[Serializable]
internal struct LevelData
{
	internal bool locked;
	internal int[][] scores;
}

[Serializable]
internal struct PlayerData
{
	internal bool muted, joystick;
}

internal enum ControlMode
{
	JOYSTICK, CARDBOARD
}

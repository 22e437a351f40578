/*
 * Declares global enums that pick modes, states, item types, lock rules and timers for several
 * mini-games, plus ad and reward choices; none of them carries behaviour. Members without explicit
 * values are numbered from zero in declaration order. Unity serializes enum fields by that
 * integer, so inserting or reordering members changes what existing scenes, prefabs and stored
 * values resolve to.
 */
using System;
using UnityEngine;

public enum HG_Controller_Type
{
	Basic,
	Neon
}
public enum SlimeRoad_ColorSettings_Type
{
	Basic,
	Neon
}
public enum SlimeRoad_SelectItem_LockType
{
	None,
	LevelReached
}

public enum SlimeRoad_SelectItem_Type
{
	Ball,
	Road
}

public enum SlimeRoad_Ring_Type
{
	Slime,
	Crystal
}

public enum SlimeRoad_Part_Type
{
	Basic,
	Fly,
	StartJump,
	JumpToFly,
	JumpToTarget,
	EndFly
}

public enum SlimeRoad_RoadGenerator_Type
{
	BasicParts,
	FlyParts
}

/// <summary>
/// The S-prefixes match the numeric values here: S0_None is 0 and S6_End is 6.
/// </summary>
public enum SlimeRoad_Controller_State
{
	S0_None,
	S1_Jumping,
	S2_StartFly,
	S3_Fly,
	S4_EndFly,
	S5_JumpInTarget,
	S6_End
}

public enum TimeCounterType
{
	None,
	InHelixGame,
	InSlimeRoadGame,
	InGameHG,
	InTowerHit,
	InPaintPop,
	InSRGame,
	InAmazeGame
}

public enum HelixBallLockType
{
	None,
	LevelReached
}

public enum AdsRating
{
	NotRated,
	G,
	PG,
	T,
	MA
}

public enum HelixBonus_Type
{
	None,
	Crystal,
	Immortal
}
public enum TimeCountType
{
	InGame,
	Offline,
	Both
}

public enum TimeFormat
{
	MinutesSeconds,
	HoursMinutesSeconds
}
public enum SR_Ring_Type
{
	Ball,
	Selector,
	Coin
}

//Тип SR_Part определяет какое именно начало кольца он описывает Basi - basic part of road
//StartJump - первая ячйока, с которой беорет старт данный прыжок
//JumpTo Next - ячйока, для которой мы делаем ячейку
//JumpToTarget - это ячейки для прыжка в конечную точку
public enum SR_Part_Type
{
	Basic,
	StartJump,
	JumpToNext,
	JumpToTarget
}

/// <summary>
/// Numeric values come from position, not from the S-prefix: S4_JumpToNext is 2, S4_EndFly is 3,
/// S5_JumpInTarget is 4 and S6_End is 5.
/// </summary>
public enum SR_Controller_State
{
	S0_None,
	S1_Jumping,
	S4_JumpToNext,
	S4_EndFly,
	S5_JumpInTarget,
	S6_End
}

public enum SR_RoadGenerator_Colors
{
	Color_01,
	Color_02,
	Color_03,
	Color_04
}

/// <summary>
/// Values run in declaration order: the three-digit names take 0 to 7, their _Move forms 8 to 10,
/// the four-digit names 11 to 26, and their _Move forms 27 to 30.
/// </summary>
public enum SR_RoadGenerator_RingsCondition
{
	RC_000,
	RC_001,
	RC_010,
	RC_011,
	RC_100,
	RC_101,
	RC_110,
	RC_111,
	RC_001_Move,
	RC_010_Move,
	RC_100_Move,
	RC_0000,
	RC_0001,
	RC_0010,
	RC_0011,
	RC_0100,
	RC_0101,
	RC_0110,
	RC_0111,
	RC_1000,
	RC_1001,
	RC_1010,
	RC_1011,
	RC_1100,
	RC_1101,
	RC_1110,
	RC_1111,
	RC_0001_Move,
	RC_0010_Move,
	RC_0100_Move,
	RC_1000_Move
}

public enum SR_SelectItem_LockType
{
	None,
	LevelReached
}

public enum SR_SelectItem_Type
{
	Ball,
	Road
}

[System.Serializable]
public enum Helix_ColorSetting_Type
{
	Basic,
	Cats
}


#region AdsEnums
public enum TypeOfLock
{
	Simple,
	Shop
}

public enum TypeOfReward
{
	Free,
	Video
}
#endregion

#region MiniGames
/// <summary>
/// Each G-number is one more than the member's value: G1_Helix is 0 and G7_Amaze is 6.
/// </summary>
public enum MiniGameType
{
	G1_Helix,
	G2_SlimeRoad,
	G3_HG,
	G4_KH,
	G5_PaintPop,
	G6_SR,
	G7_Amaze
}
#endregion

#region HGEnums
public enum HG_SelectItem_LockType
{
	None,
	LevelReached
}

public enum HG_TBI_Type
{
	Hint,
	IncreaseReward
}

public enum HG_SelectItem_Type
{
	GlassSkin,
	ColorDrop,
	ColorLine
}
#endregion
#region Items Enums

public enum PositionInfo
{
	First,
	Center,
	Last
}

#endregion

#region PaintPop
public enum PaintPop_ColorsController_TypeColored
{
	InOrded,
	Random,
	Gradient
}
public enum PaintPop_Controller_Mode
{
	Basic,
	Rainbow
}
public enum PaintPop_Controller_State
{
	S0_BeforeStart,
	S1_Game,
	S2_GoToNextDisk,
	S3_GameOver
}

public enum PaintPop_SelectItem_Type
{
	Ball,
	Custom
}

public enum PaintPop_SelectItem_LockType
{
	None,
	LevelReached
}
#endregion
#region Amazing
public enum Amaze_SelectItem_LockType
{
	None,
	LevelReached
}
public enum Amaze_SelectItem_Type
{
	Balls
}
#endregion

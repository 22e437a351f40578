/*
 * Declares enums for shop currency, daily rewards and analytics events in the Pet namespace, CVAC
 * content display, Amaze maze cells, TowerKnife difficulty, rotation, bonuses and keys, and a
 * global TypePart. Only values are defined here. Numbering follows declaration order except where
 * a value is set explicitly.
 */
using System;
using UnityEngine;
namespace Pet
{
	#region ShopEnums

	public enum CurrencyType
	{
		Money,
		Crystals
	}

	#endregion

	#region DailyRewardEnums

	public enum DailyRewardType
	{
		Money,
		Crystals,
		GameItem,
		Custom
	}

	/// <summary>
	/// These values are explicit, so casting gives 7 or 28 rather than 0 or 1.
	/// </summary>
	public enum DailyRewardsPeriod
	{
		Week = 7,
		Month = 28
	}

	#endregion

	#region AnalyticsEnums
	public enum AnalitycsEventType
	{
		TotalScore,
		GameModeClick,
		ChestRewardEarned,
		Bonus_Coin,
		Bonus_Crystal,
		RouletteFree,
		RouletteVideo,
		Buy,
		HelixGame,
		RateStar,
		SlimeRoadGame,
		GameHG,
		TowerKnife,
		PaintPopGame,
		SRGame,
		GameAmaze,
		Custom
	}

	#region FirebaseEnums

	/// <summary>
	/// OneRow is 0 and Custom is set to -1.
	/// </summary>
	public enum TableGridType
	{
		OneRow,
		Custom = -1
	}

	public enum ParameterValueType
	{
		String,
		Long,
		Double
	}

	#endregion

	#endregion

	
}

namespace CVAC
{
	public enum CVAC_ShowType
	{
		None,
		EveryTime,
		OncePerLaunch,
		OnceAtAll,
	}
	public enum CVAC_ContentType
	{
		Video,
		StaticBanner,
		AnimatedBanner
	}

	public enum CVAC_RendererType
	{
		SpriteRenderer,
		NGUITexture,
		NGUI2DSprite,
		NGUIUISprite
	}
}

namespace Amaze
{
	public enum Amaze_CellState
	{
		Wall,
		Floor,
		FloorPainted
	}
	public enum Amaze_LM_Switcher_State
	{
		Wall,
		Floor,
		Start
	}
}

namespace TowerKnife
{
	#region PartRotator

	public enum LevelDifficulity
	{
		Easy,
		Normal,
		Hard,
		Custom
	}

	/// <summary>
	/// Left and Right carry -1 and 1, the same signs TowerRotator keeps in rotateSide to multiply
	/// its rotation speed; Random is 0.
	/// </summary>
	public enum TowerPartRotateDirection
	{
		Left = -1, //left
		Right = 1,//right
		Random = 0
	}

	#endregion

	public enum TowerBonusType
	{
		Gold,
		Explosion,
		SlowTower,
		Shield,
		ObstacleReduce,
		Lightning
	}

	public enum PlayerPrefsKeys
	{
		TH_CurrentPlayerLevel,
		TH_CurrentPlayerKnife
	}

	[Serializable]
	public enum TowerType
	{
		Basic,
		Cake
	}
}
//TypePart определяет тип части кольца
public enum TypePart 
{
	Empty,
	Basic,
	Death
}

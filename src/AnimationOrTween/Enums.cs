using UnityEngine;
using System;

#region CounterEnums

public enum PlayerPrefsToUILabel_Type
{
	Int,
	Float,
	String
}

#endregion

#region CurrencyExchangeEnums
/// <summary>
/// Same member order as Pet.CurrencyType, so the ordinals match: Money is 0 and Crystals is 1.
/// </summary>
public enum CurrencyExchange_CurrencyType
{
	Money,
	Crystals
}
#endregion

namespace AnimationOrTween
{
	/// <summary>
	/// The values double as signs: -1 is backwards, 0 is toggle and 1 is forwards.
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// Play the animation backwards.
		/// </summary>
		Reverse = -1,

		/// <summary>
		/// Toggle play the animation depending on where it currently is.
		/// </summary>
		Toggle = 0,

		/// <summary>
		/// Play the animation forward.
		/// </summary>
		Forward = 1,
	}

	/// <summary>
	/// How to revert the animation once it has finished playing
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Set the object to be inactive once the animation finishes playing and the animation is playing in reverse (animating back to the starting values).
		/// </summary>

		DisableAfterReverse = -1,

		/// <summary>
		/// Let the animation reset itself.
		/// </summary>

		DoNotDisable = 0,

		/// <summary>
		/// Set the object to be inactive once the animation finishes playing and the animation is playing forward (animating to the final values).
		/// </summary>

		DisableAfterForward = 1,
	}
	/// <summary>
	/// Values are fixed explicitly, so inserting a member does not shift the existing ones.
	/// </summary>
	public enum EnableCondition
	{
		/// <summary>
		/// Do nothing. Assumes that the object is already enabled.
		/// </summary>

		DoNothing = 0,

		/// <summary>
		/// Enable the game object before playing the animation.
		/// </summary>

		EnableThenPlay = 1,

		/// <summary>
		/// Play the animation regardless of whether the object is enabled or disabled.
		/// The disable condition will still occur, for instance if the object is disabled and this plays in the reverse direction then DisableCondition.DisableAfterReverse
		/// will still disable it after playing.
		/// </summary>

		IgnoreDisabledState = 2
	}
	/// <summary>
	/// Ordinals are implicit, starting at OnClick = 0. Inserting a member shifts every later value.
	/// </summary>
	public enum Trigger
	{
		/// <summary>
		/// Toggle when the mouse click event occurs.
		/// </summary>

		OnClick,

		/// <summary>
		/// Play in the forward direction when the mouse hovers over the object,
		/// and in the reverse direction when the mouse moves away.
		/// </summary>

		OnHover,

		/// <summary>
		/// Play in the forward direction when the mouse presses over the object,
		/// and in the reverse direction when the mouse is released.
		/// </summary>

		OnPress,

		/// <summary>
		/// Play the animation forward when the mouse hovers over the object.
		/// </summary>

		OnHoverTrue,

		/// <summary>
		/// Play the animation backwards when the mouse hovers over the object.
		/// </summary>

		OnHoverFalse,

		/// <summary>
		/// Play the animation forward when the mouse presses over the object.
		/// </summary>

		OnPressTrue,

		/// <summary>
		/// Play the animation backwards when the mouse presses over the object.
		/// </summary>

		OnPressFalse,

		/// <summary>
		/// Play the animation forward when the object is activated.
		/// </summary>

		OnActivate,

		/// <summary>
		/// Play the animation forward when the object is activated.
		/// </summary>

		OnActivateTrue,

		/// <summary>
		/// Play the animation backwards when the object is deactivated.
		/// </summary>

		OnActivateFalse,

		/// <summary>
		/// Toggle when the OnDoubleClick event occurs.
		/// </summary>

		OnDoubleClick,

		/// <summary>
		/// Toggle when the OnSelect event occurs.
		/// </summary>

		OnSelect,

		/// <summary>
		/// Play the animation forward if the object is selected.
		/// </summary>

		OnSelectTrue,

		/// <summary>
		/// Play the animation backwards if the object is deselected.
		/// </summary>

		OnSelectFalse
	}
}

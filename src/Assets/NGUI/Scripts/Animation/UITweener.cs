namespace AnimationOrTween
{
	/// <summary>
	/// Direction that the tween will play in when an event triggers it.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward carry opposite signs, and DisableCondition uses the same -1/0/1
		/// pairing for reverse, none and forward.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// What to do if the tweened object happens to be disabled when its going to be played.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}

	/// <summary>
	/// What to do with the affected game objects when the tweening is done, and the tween is in the reverse state.
	/// </summary>

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Event that triggers the tween.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Values are explicit; keep existing numbers when adding triggers, since Unity stores enum
		/// fields as integers.
		/// </summary>
		OnClick = 0,
		OnHover = 1,
		OnPress = 2,
		OnHoverTrue = 3,
		OnHoverFalse = 4,
		OnPressTrue = 5,
		OnPressFalse = 6,
		OnActivate = 7,
		OnActivateTrue = 8,
		OnActivateFalse = 9,
		OnDoubleClick = 10,
		OnSelect = 11,
		OnSelectTrue = 12,
		OnSelectFalse = 13,
	}
}

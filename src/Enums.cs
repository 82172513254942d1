/// <summary>
/// Choices for a button's action and for a ball's kind.
/// </summary>
public enum ButtonAction
{
	NONE, START, EXIT, MENU,  NEXT_LEVEL, GAME_OVER, INFO
}

public enum BallType
{
	DEFAULT, HEAVY, EXPLOSIVE
}

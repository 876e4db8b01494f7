/// <summary>
/// Event kinds with sparse pinned values, from None 0 up to SimpleEvent 24.
/// </summary>
public enum GameEventType
{
	None,
	DontKillMonster = 6,
	EasyBombRain = 9,
	BombRain = 10,
	PuzzleSliding = 11,
	CoinRain = 12,
	TwoFightInARow = 23,
 	SimpleEvent = 24, 
}

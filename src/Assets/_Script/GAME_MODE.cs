// The game modes that UserData.GetGameMode() returns: 0 normal, 1 classic quizzes, 2 user stage.
public class GAME_MODE {
	public const int TIMEATTACK = 3;
}

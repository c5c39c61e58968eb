// Indexes World_Render.tx_Messages: 0 is the game-over picture, 4 the pause picture.
public enum TXMESSAGE {
	PERFECT = 1,
	EXCELLENT,
	CLEAR
}

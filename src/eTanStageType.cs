// Kind of a dungeon (Tan) stage.
public enum eTanStageType
{
	Normal,
	MiddleBoss,
}

/// <summary>
/// Tutorial row giving an aiming angle and length for a stage and turn; CSVManager collects them
/// per stage.
/// </summary>
public class CSVStageTutorialInfo
{
	public int stageNum;
	public int gameTurn;
	public float angle;
	public float length;

	public CSVStageTutorialInfo(CSVRow row)
	{
		stageNum = row.Int("stageNum");
		gameTurn = row.Int("gameTurn");
		angle = row.Float("angle");
		length = row.Float("length");
	}
}

// 클리어한 스테이지의 최고 기록
public class StageData
{
	public int stageNum;
	public int gamePoint;
	public int starCount;
	public bool isModified;
}

// Unix Time 을 메모리에 그대로 두지 않는다
public class SecIntTime : SecInt
{
	public SecIntTime(int value) : base(value)
	{
	}
}

using System;

public static class Help
{
	public static int GetUnixTimeNow()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	// startTime 부터 waitSec 이 지날때까지 남은 시간 (초)
	public static int GetRemainUnixTime(int waitSec, int startTime)
	{
		int remain = startTime + waitSec - GetUnixTimeNow();
		return remain > 0 ? remain : 0;
	}
}

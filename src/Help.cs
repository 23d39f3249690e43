using System;
using UnityEngine;

public static class Help
{
	private static int m_startUnixTime = 0;

	// 기기 시계 : 시작할 때의 시각에 실행 시간을 더한다
	public static int GetUnixTimeNow()
	{
		if (m_startUnixTime == 0)
		{
			m_startUnixTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - (int)Time.realtimeSinceStartup;
		}
		return m_startUnixTime + (int)Time.realtimeSinceStartup;
	}

	// startTime 부터 waitSec 이 지날때까지 남은 시간 (초)
	public static int GetRemainUnixTime(int waitSec, int startTime)
	{
		int remain = startTime + waitSec - GetUnixTimeNow();
		return remain > 0 ? remain : 0;
	}
}

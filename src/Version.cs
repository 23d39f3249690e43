public class Version
{
	private static Version m_inst = null;
	public static Version Inst
	{
		get
		{
			if (m_inst == null)
			{
				m_inst = new Version();
			}
			return m_inst;
		}
	}

	public int MajorVersion { get { return 1; } }
	public int BinaryVersion { get { return 10; } }
	// 서버 데이터 버전
	public int VersionNum { get { return 1; } }
}

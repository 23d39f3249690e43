// 메모리에 그대로 두지 않는 int
public class SecInt
{
	private int m_key;
	private int m_value;

	public SecInt(int value)
	{
		m_key = UnityEngine.Random.Range(1, int.MaxValue);
		Data = value;
	}

	public int Data
	{
		// XOR with the key undoes the stored XOR: key 6 and value 5 store 3.
		get { return m_value ^ m_key; }
		set { m_value = value ^ m_key; }
	}

	public override string ToString()
	{
		return Data.ToString();
	}
}

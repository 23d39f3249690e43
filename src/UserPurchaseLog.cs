/*
 * Queues purchase rows and sends them the way UserLog does: SaveToServer notes the row count, and
 * SaveResultFromServer drops that many of the oldest rows.
 */
using System.Collections.Generic;
using System.Xml;

// 결제 로그 : 서버가 받으면(code 0) 지운다
public class UserPurchaseLog
{
	private List<int[]> m_purchaseLog = new List<int[]>();
	private int m_sendCount;

	public bool isModified { get { return m_purchaseLog.Count > 0; } }

	public void AddPurchaseLog(int unixTime, int purchaseType, int itemAmount, int price, int marketCode)
	{
		// The row order is time, purchase type, amount, price and market code.
		m_purchaseLog.Add(new int[] { unixTime, purchaseType, itemAmount, price, marketCode });
	}

	public void Reset()
	{
		m_purchaseLog.Clear();
	}

	public void Save()
	{
		LogSave.Save("PurchaseLog", m_purchaseLog);
	}

	public void Load()
	{
		LogSave.Load("PurchaseLog", m_purchaseLog);
	}

	// purchasecount, p_log[i] = "time|type|amount|price|market"
	public void SaveToServer(Post message)
	{
		m_sendCount = m_purchaseLog.Count;
		LogSave.AddFields(message, "purchase", "p_log", m_purchaseLog);
	}

	public bool SaveResultFromServer(XmlNode node)
	{
		// Purchases logged after the send remain, so with 3 sent and 1 new, 1 row is left.
		m_purchaseLog.RemoveRange(0, m_sendCount);
		m_sendCount = 0;
		return true;
	}
}

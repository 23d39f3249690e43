using UnityEngine;

namespace Prime31
{
	public class IABManager
	{
		private static IABManager m_inst = null;
		public static IABManager Inst
		{
			get
			{
				if (m_inst == null)
				{
					m_inst = new IABManager();
				}
				return m_inst;
			}
		}

		public void Purchase(string sku) { }
	}
}

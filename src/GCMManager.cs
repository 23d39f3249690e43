/*
 * Bridges to the Android activity fetched in Awake through UnityPlayer. GetRegistrationId and
 * Destroy call the Java methods of the same name on that activity. SetRegistrationId stores a
 * non-empty id in RegId.
 */
using UnityEngine;

public class GCMManager : MonoBehaviour
{
	public static GCMManager Instance = null;

	private AndroidJavaObject	m_curActivity;
	private string				m_regId = string.Empty;

	public string RegId {
		get { return m_regId; }
		set { m_regId = value; }
	}

	void Awake ()
	{
		if(Instance == null)
		{
			Instance = this;
		}
		
		AndroidJavaClass	player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		m_curActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
	}

	void OnDestroy () {
		if (Instance == this) {
			Instance = null;
		}
	}

	public void GetRegistrationId()
	{
		if(m_curActivity != null) 
		{
			m_curActivity.Call("GetRegistrationId");
		}
	}

	public void SetRegistrationId (string arg)
	{
		// An empty argument keeps the previous id.
		if(arg != string.Empty) 
		{
			RegId = arg;
		}
	}

	public void Destroy()
	{
		if(m_curActivity != null) 
		{
			m_curActivity.Call("Destroy");
		}
	}

}

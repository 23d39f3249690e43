/*
 * Sets the frame rate on Awake, controls whether the screen may dim, and reports focus changes to
 * UserData. SetTimeNoSleep sets a deadline that LateUpdate checks every frame. Once Time.time
 * passes it, SetNoSleep applies the stored choice and clears the deadline, so the change fires
 * once.
 */
using UnityEngine;

public class SystemManager : MonoBehaviour 
{
    static SystemManager m_inst = null;
	public static SystemManager Inst
	{
		get
		{
			// The scene must contain a GameObject named "SystemManager"; the component is looked
			// up on first access and cached after that.
			if ( m_inst == null )
			{
				GameObject obj = GameObject.Find( "SystemManager" );
				m_inst = obj.GetComponent<SystemManager>();
			}
			return m_inst;
		}
	}

    private bool m_nextNoSleep = false;
    /// <summary>
    /// Zero means no change is pending, and LateUpdate acts only while this is positive.
    /// </summary>
    private float m_nextNoSleepTime = 0;

    void Awake()
    {
        // set onscreen render fps
		Application.targetFrameRate = 60;
    }

    void LateUpdate()
    {
        if ( m_nextNoSleepTime > 0.0f && Time.time > m_nextNoSleepTime )
        {
            // Screen dim or lock
            SetNoSleep( m_nextNoSleep );
        }
    }

    public void SetNoSleep( bool noSleep )
    {
        if ( noSleep )
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        // Screen Dim Next Operation Clear.
        m_nextNoSleep = false;
        m_nextNoSleepTime = 0.0f;
    }

    public void SetTimeNoSleep( bool noSleep, float changeTime )
    {
        m_nextNoSleep = noSleep;
        m_nextNoSleepTime = Time.time + changeTime;
    }

    /// <summary>
    /// Raises the application focus event.
    /// </summary>
    /// <param name="hasFocus">If set to <c>true</c> has focus.</param>
    void OnApplicationFocus( bool hasFocus )
    {
        UserData.Inst.ConnectLog( hasFocus );
    }

    void OnApplicationPause( bool pauseStatus )
    {
    }
}

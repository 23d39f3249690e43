/*
 * Scene singleton that plays full-screen fade tweens. Inst finds the object named FadeInOutManager
 * on first use and caches it. Awake hides the main and lobby tween objects, and each Set method
 * activates the relevant tweens and plays their open or close animation. EndEffect turns off the
 * manager's own object.
 */
using UnityEngine;

//////////////////////////////////////////////////////////////////////////
// FadeIn FadeOut Manager
//
// simple
//////////////////////////////////////////////////////////////////////////
public class FadeInOutManager : MonoBehaviour
{
    static FadeInOutManager m_inst = null;

    public TweenController m_goTween;
    public TweenController[] m_goTweenLobby;

    ////////////////////////////////////////////////////////////////////////
    // Singleton method
    public static FadeInOutManager Inst
    {
        get{
            if ( m_inst == null )
            {
                //Find
                GameObject ob = GameObject.Find( "FadeInOutManager" );
                m_inst = ob.GetComponent<FadeInOutManager>();
            }
            return m_inst;
        }    
    }

    void Awake()
    {
        m_goTween.gameObject.SetActive (false);

        for (int i = 0; i < m_goTweenLobby.Length; i++)
        {
            m_goTweenLobby[i].gameObject.SetActive(false);
        }
    }

    ////////////////////////////////////////////////////////////////////////
    // Start FadeIn animation
    public void SetFadeIn()
    {
        m_goTween.gameObject.SetActive (true);
        m_goTween.PlayTweenOpenAnim ();
    }

    ////////////////////////////////////////////////////////////////////////
    // Start FadeOut animation
    public void SetFadeOut()
    {
        m_goTween.gameObject.SetActive (true);
        m_goTween.PlayTweenCloseAnim ();
    }

    ////////////////////////////////////////////////////////////////////////
    // Start Lobby In animation
    public void SetLobbyIn()
    {
        // All lobby tweens play together, and each is activated first because Awake hid it.
        for (int i = 0; i < m_goTweenLobby.Length; i++)
        {
            m_goTweenLobby[i].gameObject.SetActive(true);
            m_goTweenLobby[i].PlayTweenOpenAnim();
        }
    }

    ////////////////////////////////////////////////////////////////////////
    // Start Lobby Out animation
    public void SetLobbyOut()
    {
        for (int i = 0; i < m_goTweenLobby.Length; i++)
        {
            m_goTweenLobby[i].gameObject.SetActive(true);
            m_goTweenLobby[i].PlayTweenCloseAnim();
        }
    }


    ////////////////////////////////////////////////////////////////////////
    // On Complete to FadeIn FadeOut 
    public void EndEffect()
    {
        // This disables the whole manager object, not just the tween objects.
        base.gameObject.SetActive (false);
    }


}

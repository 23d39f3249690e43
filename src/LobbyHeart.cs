/*
 * Shows the heart count as up to five icons plus one of three panels: full, time to the next
 * heart, or hearts over the maximum.
 */
using UnityEngine;

public class LobbyHeart : MonoBehaviour
{
    const int MAX_HEART = 5;

    public GameObject[] m_goHearts = null;

    public GameObject m_goHeartFull = null;
    public GameObject m_goHeartTime = null;
    public GameObject m_goHeartOver = null;
    public UILabel m_goHeartTimeLeftTime = null;
    public UILabel m_goHeartOverCount = null;

    void Awake()
    {
        if (m_goHearts.Length != MAX_HEART)
        {
            Debug.LogError(string.Format("[PageChapter] m_goHearts.Length Error!! {0}/{1}", m_goHearts.Length, MAX_HEART));
        }
    }

    public void SetHeartUI(int heartCount, bool showDiscountHeart = false)
    {
        // Icons below heartCount are shown, so 3 hearts lights indices 0 to 2; the loop expects
        // exactly MAX_HEART icons, which Awake checks.
        for (int i = 0; i < MAX_HEART; i++)
        {
            m_goHearts[i].SetActive(i < heartCount);
        }

        if (heartCount == MAX_HEART)
        {
            if (showDiscountHeart)
            {
                m_goHeartFull.SetActive(false);
                m_goHeartOver.SetActive(true);

                // At exactly the maximum this count is 5 - 5 = 0.
                int discountCount = heartCount - MAX_HEART;
                m_goHeartOverCount.SetParam(discountCount);
            }
            else
            {
                m_goHeartFull.SetActive(true);
                m_goHeartOver.SetActive(false);
            }
            m_goHeartTime.SetActive(false);
        }
        else if (heartCount > MAX_HEART)
        {
            m_goHeartFull.SetActive(false);
            m_goHeartTime.SetActive(false);
            m_goHeartOver.SetActive(true);

            // Counts the extra hearts above the cap, e.g. 7 hearts shows 2.
            int discountCount = heartCount - MAX_HEART;
            m_goHeartOverCount.SetParam(discountCount);
        }
        else
        {
            m_goHeartFull.SetActive(false);
            m_goHeartTime.SetActive(true);
            m_goHeartOver.SetActive(false);

            int sec = UserData.Inst.GetHeartChargeLeftTime();
            // Remaining charge seconds are split into minutes and seconds, e.g. 125 gives 2 and 5.
            int min = sec / 60;
            int resultSec = sec % 60;

            m_goHeartTimeLeftTime.SetParam(min, resultSec);
        }
    }
}

/*
 * Base class for pages in the horizontal lobby row. Its hooks do nothing by default, and
 * pageCollider is the object that PageList stretches.
 */
using UnityEngine;

[System.Serializable]
public class PageListPage : MonoBehaviour {
    public GameObject m_goPageCollider;
    public GameObject pageCollider {
        get { return m_goPageCollider; }
    }

    public virtual void Reload() {
    }

    public virtual void SetPageMyself(bool myself) {
    }

    public virtual bool IsLoadingComplete() { return true; }
}

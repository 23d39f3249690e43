/*
 * Requests and shows Tapjoy content for one placement and keeps a text status of the last event.
 * Start connects and requests content; the static TJPlacement events then report back: a
 * successful request with content sets contentIsReadyForPlacement, content ready shows it at once,
 * and dismissal or failure clears the flag. Handlers are attached in OnEnable and detached in
 * OnDisable, and OnEnable also sizes GUI styles and layout values from the screen.
 */
using UnityEngine;
using TapjoyUnity;

public class TapjoyManager : MonoBehaviour
{
    public static TapjoyManager Inst
    {
        get
        {
            if (null == m_inst)
            {
                // Requires a GameObject named TapjoyUnity that carries this component in the
                // scene.
                GameObject go = GameObject.Find("TapjoyUnity");
                m_inst = go.GetComponent<TapjoyManager>();
            }

            return m_inst;
        }
    }
    private static TapjoyManager m_inst = null;
    
    public string samplePlacementName = "LobbyStageAutoPlayVideo";
    public TJPlacement samplePlacement;
    public string output = string.Empty;
    public bool shouldPreload;
    public bool contentIsReadyForPlacement;

    public TJPlacement p
    {
        get { return samplePlacement; }
    }

    void OnEnable()
    {
        Debug.Log("[debug] Adding Tapjoy Placement delegates");
        // Register for all TJPlacement events.
        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        // The events are static, so each subscription must be removed in OnDisable or the
        // destroyed component stays attached.
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentShow += HandlePlacementContentShow;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;

        InitUI();
    }

    void OnDisable()
    {
        Debug.Log("[debug] Disabling and removing Tapjoy Delegates");
        // Remove event delegates.
        TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
        TJPlacement.OnContentReady -= HandlePlacementContentReady;
        TJPlacement.OnContentShow -= HandlePlacementContentShow;
        TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
    }

    void Start()
    {
        if (!Tapjoy.IsConnected)
        {
            Tapjoy.Connect();
        }

        // The placement is created even when not connected, but content is requested only if the
        // connection is up at this point.
        samplePlacement = TJPlacement.CreatePlacement(samplePlacementName);
        if (Tapjoy.IsConnected)
        {
            Debug.Log("[debug] Tapjoy IsConnected");
            samplePlacement.RequestContent();
        }   
        else
        {
            Debug.Log("[debug] Tapjoy IsNotConnected");
        }
    }

    public void HandlePlacementRequestSuccess(TJPlacement placement)
    {
        if (placement.IsContentAvailable())
        {
            // The ready flag is set only for samplePlacementName; other placements with content
            // change nothing here.
            if (placement.GetName() == samplePlacementName)
            {
                Debug.Log("[debug] Content available for " + placement.GetName());
                output = "Content available for " + placement.GetName();
                contentIsReadyForPlacement = true;
            }
        } 
        else
        {
            Debug.Log("[debug] No content available for " + placement.GetName());
            output = "No content available for " + placement.GetName();
        }
    }

    public void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
        Debug.Log("[debug] Request for " + placement.GetName() + " has failed because: " + error);
        output = "Request for " + placement.GetName() + " has failed because: " + error;
        contentIsReadyForPlacement = false;
    }

    public void HandlePlacementContentReady(TJPlacement placement)
    {
        Debug.Log("[debug] HandlePlacementContentReady");
        output = "HandlePlacementContentReady";
        // Content is shown as soon as it is ready, with no wait for the user.
        if (placement.IsContentAvailable())
        {
            placement.ShowContent();
        } 
        else 
        {
            Debug.Log("[debug] no content");
        }
    }

    public void HandlePlacementContentShow(TJPlacement placement)
    {
        Debug.Log("[debug] HandlePlacementContentShow");
    }

    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
        Debug.Log("[debug] HandlePlacementContentDismiss");
        // Dismissal clears the ready flag, so a new successful request is needed to set it again.
        contentIsReadyForPlacement = false;
        output = "TJPlacement " + placement.GetName() + " has been dismissed";
    }

    GUIStyle inputStyle;
    GUIStyle headerStyle;
    GUIStyle outputStyle;

    float startY;
    float centerX;
    float buttonWidth;
    float buttonHeight;
    float headerHeight;
    float halfButtonWidth;
    float thirdButtonWidth;

    int fontSize = 20;
    float yPadding = 50;

    private void InitUI()
    {
        headerStyle = new GUIStyle();
        headerStyle.alignment = TextAnchor.MiddleLeft;
        headerStyle.normal.textColor = Color.white;
        headerStyle.wordWrap = true;
        headerStyle.fontSize = fontSize;

        outputStyle = new GUIStyle();
        outputStyle.alignment = TextAnchor.MiddleCenter;
        outputStyle.normal.textColor = Color.white;
        outputStyle.wordWrap = true;
        outputStyle.fontSize = fontSize;


        // Screen sizes are ints, so each division truncates before the float is stored; e.g. a
        // 1080x1920 screen gives startY 192, buttonWidth 900, halfButtonWidth 450,
        // thirdButtonWidth 300, buttonHeight 128, headerHeight 96.
        startY = (Screen.height / 10);
        centerX = Screen.width / 2;
        buttonWidth = Screen.width - (Screen.width / 6);
        buttonHeight = (Screen.height / 15);
        halfButtonWidth = buttonWidth / 2;
        thirdButtonWidth = buttonWidth / 3;
        headerHeight = Screen.height / 20;
        // Overrides the initial 50 with one button height plus 10, 138 on that screen.
        yPadding = buttonHeight + 10;
    }
}

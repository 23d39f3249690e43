// Stand-in for NGUI's input: UICamera (the host's touches, hit-tested against box colliders), UIButton,
// EventDelegate (a button's onClick entries) and UIRoot.Broadcast.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

// A call of a public method of a component, with its arguments written as strings.
[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;
    public string[] m_arguments;

    public EventDelegate(MonoBehaviour target, string methodName, params string[] arguments)
    {
        this.target = target;
        this.methodName = methodName;
        m_arguments = arguments ?? new string[0];
    }

    public void Execute()
    {
        if (target == null) return;
        MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == m_arguments.Length);
        if (method == null) { Debug.LogError("[EventDelegate] " + target.GetType().Name + " has no public " + methodName + " taking " + m_arguments.Length + " argument(s)"); return; }
        ParameterInfo[] parameters = method.GetParameters();
        var args = new object[parameters.Length];
        for (int i = 0; i < args.Length; i++) args[i] = Convert(m_arguments[i], parameters[i].ParameterType);
        try { method.Invoke(target, args); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    static object Convert(string s, Type type)
    {
        if (type == typeof(string)) return s;
        if (type.IsEnum) return Enum.Parse(type, s, true);
        return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray()) d.Execute();
    }
}

// Enabled when its collider is: a disabled button is not hit by touches.
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool isEnabled
    {
        get { Collider c = GetComponent<Collider>(); return enabled && c != null && c.enabled; }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value; else enabled = value;
        }
    }

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public static class UICamera
{
    static Camera s_camera;
    static GameObject s_pressed;

    /// <summary>Where the last touch was, in screen pixels.</summary>
    public static Vector2 lastTouchPosition;

    public static Camera currentCamera
    {
        get
        {
            if (s_camera == null) s_camera = new GameObject("UICamera").AddComponent<Camera>();
            return s_camera;
        }
    }

    /// <summary>The host's finger: phase "down", "move" or "up" at a screen point. Sends OnPress(true) on down,
    /// OnDrag(delta) on move and OnPress(false) on up to the object pressed, and OnClick() when the finger
    /// comes up over the object it went down on. Returns the object under the point, or null.</summary>
    public static GameObject Touch(string phase, Vector2 screenPos)
    {
        Vector2 delta = screenPos - lastTouchPosition;
        lastTouchPosition = screenPos;
        GameObject hit = HitTest(screenPos);
        switch (phase)
        {
            case "down":
                s_pressed = hit;
                Notify(hit, "OnPress", true);
                break;
            case "move":
                Notify(s_pressed, "OnDrag", delta);
                break;
            case "up":
                GameObject pressed = s_pressed;
                s_pressed = null;
                Notify(pressed, "OnPress", false);
                if (pressed != null && pressed == hit) Notify(pressed, "OnClick", null);
                break;
            default:
                throw new ArgumentException("Touch phase must be down, move or up: " + phase);
        }
        return hit;
    }

    static void Notify(GameObject go, string message, object arg)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(message, arg);
    }

    // The last active object in scene order whose enabled box collider contains the point.
    static GameObject HitTest(Vector2 screenPos)
    {
        Vector3 p = currentCamera.ScreenToWorldPoint(screenPos);
        GameObject hit = null;
        foreach (GameObject go in Engine.SceneObjects())
        {
            if (!go.activeInHierarchy) continue;
            BoxCollider box = go.GetComponent<BoxCollider>();
            if (box == null || !box.enabled) continue;
            Vector3 center = go.transform.position, scale = go.transform.lossyScale;
            if (Mathf.Abs(p.x - center.x) <= Mathf.Abs(box.size.x * scale.x) / 2 &&
                Mathf.Abs(p.y - center.y) <= Mathf.Abs(box.size.y * scale.y) / 2) hit = go;
        }
        return hit;
    }
}

public static class UIRoot
{
    // Sends the message to every active object of the scene.
    public static void Broadcast(string funcName, object param)
    {
        foreach (GameObject go in Engine.SceneObjects().ToList())
            if (go.activeInHierarchy) go.SendMessage(funcName, param);
    }
}

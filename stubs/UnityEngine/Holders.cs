// Stand-in for Unity's parts that only hold values for the game: Animator, TrailRenderer, GUIStyle,
// the Android bridge (AndroidJavaClass/AndroidJavaObject, a device that is not there) and TextAnchor.
namespace UnityEngine
{
    public struct AnimatorStateInfo { public float length; }

    public class Animator : Behaviour
    {
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
    }

    public class TrailRenderer : Component
    {
        public float time;
        public void Clear() { }
    }

    public enum TextAnchor { MiddleLeft = 3, MiddleCenter = 4 }
    public class GUIStyleState { public Color textColor; }
    public class GUIStyle
    {
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
        public bool wordWrap;
        public int fontSize;
    }

    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args) { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        /// <summary>
        /// Always gives default(T) here; Unity reads the Java static field.
        /// </summary>
        public T GetStatic<T>(string fieldName) { return default(T); }
    }
}

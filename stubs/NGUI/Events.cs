// Plain stand-in for NGUI's event listener and UICamera. It renders nothing and reads no real input:
// UICamera.Tap and UICamera.Drag are the stand-in's own way for the console start's commands to
// reach an object as NGUI's touch messages would.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;
    public VoidDelegate onDragEnd;

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null) onPress(gameObject, isPressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (onDrag != null) onDrag(gameObject, delta);
    }

    void OnDragEnd()
    {
        if (onDragEnd != null) onDragEnd(gameObject);
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
    }

    // As in NGUI: -100 when no touch is being handled, -1 for the mouse / first touch.
    public static int currentTouchID = -100;
    public static MouseOrTouch currentTouch;

    // A finger tapping go: press, release, click. Inactive objects can't be hit.
    public static void Tap(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return;
        BeginTouch();
        Send(go, "OnPress", true);
        Send(go, "OnPress", false);
        Send(go, "OnClick", null);
        EndTouch();
    }

    // A swipe of delta screen pixels over go, in steps frames: press, drags one frame apart, release.
    public static void Drag(GameObject go, Vector2 delta, int steps = 5)
    {
        if (go == null || !go.activeInHierarchy) return;
        if (steps < 1) steps = 1;
        Vector2 step = delta / steps;
        BeginTouch();
        Send(go, "OnPress", true);
        for (int i = 0; i < steps; i++)
        {
            PlayerLoop.Step();
            currentTouchID = -1;
            currentTouch.delta = step;
            currentTouch.pos += step;
            Send(go, "OnDrag", step);
        }
        currentTouchID = -1;
        Send(go, "OnDragEnd", null);
        Send(go, "OnPress", false);
        EndTouch();
    }

    static void BeginTouch()
    {
        currentTouchID = -1;
        currentTouch = new MouseOrTouch();
        currentTouch.pos = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
    }

    static void EndTouch()
    {
        currentTouchID = -100;
        currentTouch = null;
    }

    static void Send(GameObject go, string message, object arg)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(message, arg);
    }
}

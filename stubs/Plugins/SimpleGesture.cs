// Stand-in for the "Simple Gesture" plug-in (SimpleGesture, GestureInfoPan/Zoom/Swipe): a hidden MonoBehaviour made on the
// first registration reads the touches of UnityEngine.Input each frame and calls the registered callbacks; it goes with
// its scene, and its callbacks with it. SimulatePan/SimulateSwipe/SimulatePinch are for the player program and tests.
using UnityEngine;

public class GestureInfoPan
{
    public Vector2 deltaDirection;
}

public class GestureInfoZoom
{
}

public class GestureInfoSwipe
{
}

public class SimpleGesture : MonoBehaviour
{
    public delegate void GestureDelegate<T>(T info);

    const float SwipeDistance = 100f, SwipeTime = 0.5f;

    static SimpleGesture instance;
    GestureDelegate<GestureInfoPan> panning;
    GestureDelegate<GestureInfoZoom> pinching, stretching;
    GestureDelegate<GestureInfoSwipe> swipeLeft, swipeRight;
    Vector2 startPosition;
    float startTime, lastDistance = -1;

    static SimpleGesture Instance
    {
        get
        {
            if (instance == null) instance = new GameObject("SimpleGesture").AddComponent<SimpleGesture>();
            return instance;
        }
    }

    public static void While1FingerPanning(GestureDelegate<GestureInfoPan> callback) { Instance.panning += callback; }
    public static void Stop1FingerPanning(GestureDelegate<GestureInfoPan> callback) { Instance.panning -= callback; }
    public static void WhilePinching(GestureDelegate<GestureInfoZoom> callback) { Instance.pinching += callback; }
    public static void WhileStretching(GestureDelegate<GestureInfoZoom> callback) { Instance.stretching += callback; }
    public static void On4AxisSwipeLeft(GestureDelegate<GestureInfoSwipe> callback) { Instance.swipeLeft += callback; }
    public static void On4AxisSwipeRight(GestureDelegate<GestureInfoSwipe> callback) { Instance.swipeRight += callback; }

    void Update()
    {
        if (Input.touchCount == 1)
        {
            lastDistance = -1;
            Touch touch = Input.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    startPosition = touch.position;
                    startTime = Time.time;
                    break;
                case TouchPhase.Moved:
                    if (touch.deltaPosition != Vector2.zero) panning?.Invoke(new GestureInfoPan { deltaDirection = touch.deltaPosition });
                    break;
                case TouchPhase.Ended:
                    Vector2 move = touch.position - startPosition;
                    if (Time.time - startTime <= SwipeTime && Mathf.Abs(move.x) >= SwipeDistance && Mathf.Abs(move.x) > Mathf.Abs(move.y))
                        (move.x < 0 ? swipeLeft : swipeRight)?.Invoke(new GestureInfoSwipe());
                    break;
            }
        }
        else if (Input.touchCount == 2)
        {
            float distance = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
            if (lastDistance >= 0 && distance != lastDistance) (distance < lastDistance ? pinching : stretching)?.Invoke(new GestureInfoZoom());
            lastDistance = distance;
        }
        else
        {
            lastDistance = -1;
        }
    }

    // 模拟一指拖动：手指按在屏幕中间移动 delta
    public static void SimulatePan(Vector2 delta)
    {
        if (instance == null || instance.panning == null) return;
        Vector2 center = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = center + delta, deltaPosition = delta, deltaTime = Time.deltaTime });
        instance.panning(new GestureInfoPan { deltaDirection = delta });
        Input.ClearTouches();
    }

    public static void SimulateSwipe(bool left)
    {
        if (instance != null) (left ? instance.swipeLeft : instance.swipeRight)?.Invoke(new GestureInfoSwipe());
    }

    // zoomIn：两指张开（放大画面）；否则两指捏合（缩小画面）
    public static void SimulatePinch(bool zoomIn)
    {
        if (instance != null) (zoomIn ? instance.stretching : instance.pinching)?.Invoke(new GestureInfoZoom());
    }
}

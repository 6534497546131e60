/*
 * Tracks up to three simultaneous touches on a UI Image and reports presses and releases through
 * two optional callbacks. TapDown, wired to a pointer-down event, marks the touching finger's slot
 * and fires the down callback. Update polls Input touches each frame and calls TapUp for any
 * marked slot whose finger has ended, been canceled or vanished. The Image stops taking raycasts
 * once all three slots are marked and takes them again on any release. Start must run before
 * TapDown or Update, because it allocates the slot array.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TapButtonNew : MonoBehaviour
{
    private Image _selfImage;

    /// <summary>
    /// Number of finger slots; pointer ids 0 to 2 map directly to slot indices.
    /// </summary>
    private const int ACCEPT_FINGER = 3;
    /// <summary>
    /// Each slot holds 1 while its finger is down and -1 when it is free.
    /// </summary>
    private int[] _touchIdArray;
    private int _touchId = -1;

    private System.Action _upCB = null;
    private System.Action _downCB = null;

    private void Start()
    {
        _selfImage = GetComponent<Image>();
        _touchIdArray = new int[ACCEPT_FINGER];

        for (int i = 0; i < ACCEPT_FINGER; i++)
        {
            _touchIdArray[i] = -1;
        }
    }

    private void Update()
    {
        for (int i = 0; i < ACCEPT_FINGER; i++)
        {
            // Only slots set to 1 by TapDown are checked; free slots hold -1.
            if (_touchIdArray[i] > 0)
            {
                // The slot index is the pointer id, which is the touch's fingerId; when that
                // finger's touch is gone, the slot is released.
                int touchIndex = -1;
                // If several touches match the finger, the last one found is used.
                for (int t = 0; t < Input.touchCount; t++)
                {
                    if (Input.GetTouch(t).fingerId == i)
                        touchIndex = t;
                }
                if (touchIndex >= 0)
                {
                    var touch = Input.GetTouch(touchIndex);
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        TapUp(i);
                    }
                }
                else
                {
                    TapUp(i);
                }
            }
        }
    }

    public void SetCallback(System.Action upCB, System.Action downCB)
    {
        _upCB = upCB;
        _downCB = downCB;
    }

    public void TapDown(BaseEventData bed)
    {
        bool allPressed = true;
        // The cast assumes a pointer event; any other BaseEventData makes ped null, and the next
        // line then throws.
        var ped = bed as PointerEventData;
        _touchId = ped.pointerId;

        // Pointer ids outside 0..2, such as a mouse's negative id or a fourth finger, mark no slot
        // but still fire the down callback below.
        if (ped.pointerId >= 0 && ped.pointerId < ACCEPT_FINGER)
        {
            _touchIdArray[ped.pointerId] = 1;
        }

        for (int i = 0; i < ACCEPT_FINGER; i++)
        {
            if (_touchIdArray[i] < 0)
            {
                allPressed = false;
                break;
            }
        }
        // Example: with fingers 0, 1 and 2 down no slot holds -1, so the Image stops taking
        // raycasts until a TapUp.
        if (allPressed)
        {
            _selfImage.raycastTarget = false;
        }

        if (_downCB != null) { _downCB(); }
    }

    public void TapUp(int index)
    {
        // The up callback fires before the slot is cleared, once for each released finger.
        if (_upCB != null) { _upCB(); }

        _touchIdArray[index] = -1;
        // Any single release turns raycasts back on, even while other fingers remain down.
        _selfImage.raycastTarget = true;
    }
}

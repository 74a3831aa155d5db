/*
 * On-screen fire button. Pressing calls the real player's StartFireJoystick and releasing calls
 * EndFireJoystick, while dragging moves the knob and publishes the aim through static direction
 * and angle. Because those and isDown are static, every instance shares them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FireJoystick : MonoBehaviour,IPointerUpHandler,IDragHandler,IPointerDownHandler {

    public int movementRange;
    public RectTransform buttonBack;
    public RectTransform buttonKnob;
    public static Vector2 direction;
    public static float angle;
    /// <summary>
    /// When set, the knob is hidden and drags are ignored, so only the press position sets the aim.
    /// </summary>
    public bool isJusrPress = false;
    public static bool isDown;
    // Use this for initialization
    void Start () {
        isDown = false;
        if (isJusrPress)
        {
            buttonKnob.gameObject.SetActive(false);
        }
        
	}
    public void Reset()
    {
        buttonKnob.transform.position = buttonBack.transform.position;
        isDown = false;
    }

    /// <summary>
    /// The aim is the pointer's offset from the button centre, and the knob is clamped to
    /// movementRange. E.g. with range 100, a pointer 150 px right puts the knob 100 px right, with
    /// direction (1,0) and angle 0. A pointer exactly at the centre leaves the previous aim.
    /// </summary>
    void MyUpdate(PointerEventData  data)
    {
        Vector2 fireButtonNewPos = data.position;
        Vector2 fireButtonIntialpos = buttonBack.transform.position;
        Vector2 direction1 = fireButtonNewPos - fireButtonIntialpos;
        if (direction1.sqrMagnitude > 0)
        {
            if (direction1.magnitude > movementRange)
            {
                fireButtonNewPos = fireButtonIntialpos + (direction1.normalized *movementRange);
            }
            buttonKnob.position = fireButtonNewPos;
            direction = direction1.normalized;
            angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isJusrPress)
        {
            MyUpdate(eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        GameManager.instance.myPlayer.StartFireJoystick();
        MyUpdate(eventData);
        isDown = true;
    }

    /// <summary>
    /// Direction and angle keep their last values after release.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        GameManager.instance.myPlayer.EndFireJoystick();
        buttonKnob.position = buttonBack.transform.position;
        isDown = false;
    }
}

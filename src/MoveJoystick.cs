/*
 * Turns pointer presses and drags on a UI image into a movement direction and angle, stored in
 * static fields that other code can read. The knob follows the pointer but is clamped to
 * movementRange from the base. Releasing the pointer recenters the knob and zeroes the direction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
 
public class MoveJoystick : MonoBehaviour, IPointerUpHandler, IDragHandler, IPointerDownHandler {
    public int movementRange;
    public RectTransform buttonBack;
    public RectTransform buttonKnob;
    // It'll be used for the player
    public static Vector2 direction;
    public static float angle;

    public void Reset()
 {
     buttonKnob.transform.position = buttonBack.transform.position;
     direction = Vector2.zero;
 }
     public void OnDrag(PointerEventData eventData)
     {
        this.MyUpdate(eventData);
     }
 
     public void OnPointerDown(PointerEventData eventData)
     {
        this.MyUpdate(eventData);
     }
 
     /// <summary>
     /// The direction is always a unit vector, even when the knob is clamped. A pointer exactly on
     /// the center changes nothing. The angle is in degrees measured from the right, so dragging
     /// straight up gives 90.
     /// </summary>
     void MyUpdate(PointerEventData data)
     {
         var pos = data.position;
         Vector2 buttonPos = buttonBack.position;
         Vector2 offset = pos - buttonPos;
         if (offset.sqrMagnitude > 0)
         {
             if (offset.magnitude > movementRange)
                 pos = buttonPos + offset.normalized * movementRange;
             buttonKnob.transform.position = pos;
             direction = offset.normalized;
             angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
         }
 
     }
 
     public void OnPointerUp(PointerEventData eventData)
     {
         buttonKnob.transform.position = buttonBack.transform.position;
         direction = Vector2.zero;
     }
 
}

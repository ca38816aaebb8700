/*
 * Tracks whether a pointer holds this object down: pointer down sets IsPressed, and pointer up or
 * the pointer leaving the object clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

#region CHARACTER CONTROLS CLASS

public class PlayerButtons : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public bool IsPressed { get; private set; }

    public void OnPointerDown(PointerEventData eventData) { IsPressed = true; }
    public void OnPointerUp(PointerEventData eventData) { IsPressed = false; }
    public void OnPointerExit(PointerEventData eventData) { IsPressed = false; }

}

#endregion

/*
 * Event-system handler interface whose implementers receive pointer-over callbacks with pointer
 * event data.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IPointerOverHandler : IEventSystemHandler {
  void OnPointerOver(PointerEventData eventData);
}

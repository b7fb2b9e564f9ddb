// Stand-in for Unity UI (Text, Image, Button), its event system interfaces, SceneManagement and
// UnityEngine.VR: not Unity's code. No headset: VRSettings.loadedDeviceName is empty.
using System;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    /// <summary>Unity UI hands the pointer events in: a click on an enabled button runs onClick.</summary>
    public class Button : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public void OnPointerClick(PointerEventData eventData) { if (enabled) onClick.Invoke(); }
        public void OnPointerEnter(PointerEventData eventData) { }
        public void OnPointerExit(PointerEventData eventData) { }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>
        /// Nothing in this stub assigns it, so it stays null unless a caller sets it; Unity sets it
        /// when an EventSystem is enabled.
        /// </summary>
        public static EventSystem current { get; set; }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public bool dragging;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>As in Unity, the scene loads at the end of this frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
        public static Scene GetActiveScene() => Engine.activeScene;
    }
}

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static string loadedDeviceName => "";
    }

    public static class InputTracking
    {
        /// <summary>
        /// Does nothing here, unlike Unity, which recenters the tracked pose.
        /// </summary>
        public static void Recenter() { }
    }
}

// Stand-in for Unity's UnityEngine.EventSystems: EventSystem (current, selected object; its raycasts find no UI, so map
// taps go through), UIBehaviour, event data.
using System.Collections.Generic;
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem found;
        // The one in the scene, or one made on demand.
        public static EventSystem current
        {
            get
            {
                if (found != null && found.isActiveAndEnabled) return found;
                found = null;
                foreach (GameObject go in Engine.AllObjects())
                    if (go.GetComponent<EventSystem>() is EventSystem e && e.isActiveAndEnabled) return found = e;
                return found = new GameObject("EventSystem").AddComponent<EventSystem>();
            }
        }
        public GameObject currentSelectedGameObject { get; internal set; }
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();
        public bool IsPointerOverGameObject(int pointerId) => false;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult { }
}

// Stand-in for UnityEngine.EventSystems: the click interface that the host's "click" command calls and the
// UI base class with its size-change callback.
namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnRectTransformDimensionsChange() { }

        internal void DimensionsChanged() { OnRectTransformDimensionsChange(); }
    }
}

// Stand-in of Unity's UI package (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems) and of TextMeshPro (TMPro).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class RawImage : Graphic { }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }
}

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        public enum InputButton { Left, Right, Middle }
        public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }

        public Vector2 position, delta, scrollDelta;
        public InputButton button;
        public RaycastResult pointerCurrentRaycast;

        /// <summary>
        /// The event system argument is dropped and nothing is set from it, unlike Unity, whose
        /// BaseEventData constructor keeps it for later use.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
        /// <summary>Nothing here is marked used, so there is nothing to reset.</summary>
        public void Reset() { }
    }

    public class EventSystem : MonoBehaviour
    {
        /// <summary>
        /// Processes the first enabled module on this object each frame; Unity's EventSystem
        /// instead ticks its modules and switches to one only after asking it IsModuleSupported and
        /// ShouldActivateModule.
        /// </summary>
        void Update() => GetComponents<BaseInputModule>().FirstOrDefault(m => m.enabled)?.Process();

        /// <summary>The active Graphics whose rectangle holds the point, the last made first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // Results are appended to whatever the list holds and no raycaster, canvas or
            // raycastTarget flag is consulted, unlike Unity, which clears the list first and
            // gathers and sorts hits from each active raycaster.
            raycastResults.AddRange(Player.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Graphic>())
                .Where(g => g.enabled && g.transform is RectTransform && Contains(g.rectTransform, eventData.position))
                .Reverse().Select(g => new RaycastResult { gameObject = g.gameObject }));
        }

        static bool Contains(RectTransform t, Vector2 point)
        {
            Rect r = t.rect;
            Vector2 c = t.screenCentre;
            return new Rect(c.x + r.x, c.y + r.y, r.width, r.height).Contains(point);
        }
    }

    public class BaseInput : MonoBehaviour
    {
        public Vector2 mousePosition => Input.mousePosition;
        /// <summary>No wheel in this stand-in.</summary>
        public Vector2 mouseScrollDelta => Vector2.zero;
        public bool GetMouseButtonDown(int button) => Input.GetMouseButtonDown(button);
        public bool GetMouseButtonUp(int button) => Input.GetMouseButtonUp(button);
    }

    public abstract class BaseInputModule : MonoBehaviour
    {
        protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();
        BaseInput m_Input;
        public BaseInput input => m_Input ??= gameObject.AddComponent<BaseInput>();
        protected EventSystem eventSystem => GetComponent<EventSystem>();

        protected virtual void Awake() { }
        public abstract void Process();
        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates) => candidates.FirstOrDefault(c => c.gameObject != null);
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1, kMouseRightId = -2, kMouseMiddleId = -3;
        readonly Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        protected class MouseState
        {
            internal readonly Dictionary<PointerEventData.InputButton, (PointerEventData.FramePressState state, PointerEventData data)> buttons =
                new Dictionary<PointerEventData.InputButton, (PointerEventData.FramePressState, PointerEventData)>();
            public void SetButtonState(PointerEventData.InputButton button, PointerEventData.FramePressState stateForMouseButton, PointerEventData data) =>
                buttons[button] = (stateForMouseButton, data);
        }

        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (m_PointerData.TryGetValue(id, out data) || !create) return false;
            m_PointerData[id] = data = new PointerEventData(eventSystem);
            return true;
        }

        protected void CopyFromTo(PointerEventData from, PointerEventData to)
        {
            to.position = from.position;
            to.delta = from.delta;
            to.scrollDelta = from.scrollDelta;
            to.pointerCurrentRaycast = from.pointerCurrentRaycast;
        }

        protected PointerEventData.FramePressState StateForMouseButton(int buttonId)
        {
            bool pressed = input.GetMouseButtonDown(buttonId), released = input.GetMouseButtonUp(buttonId);
            return pressed && released ? PointerEventData.FramePressState.PressedAndReleased
                : pressed ? PointerEventData.FramePressState.Pressed
                : released ? PointerEventData.FramePressState.Released : PointerEventData.FramePressState.NotChanged;
        }

        /// <summary>The left button from Unity's mouse.</summary>
        protected virtual MouseState GetMousePointerEventData(int id)
        {
            GetPointerData(kMouseLeftId, out var left, true);
            left.position = input.mousePosition;
            eventSystem.RaycastAll(left, m_RaycastResultCache);
            left.pointerCurrentRaycast = FindFirstRaycast(m_RaycastResultCache);
            m_RaycastResultCache.Clear();
            var state = new MouseState();
            state.SetButtonState(PointerEventData.InputButton.Left, StateForMouseButton(0), left);
            return state;
        }
    }

    /// <summary>Turns the left button into clicks on the Button under the press.</summary>
    public class StandaloneInputModule : PointerInputModule
    {
        GameObject pressed;

        public override void Process()
        {
            var (state, data) = GetMousePointerEventData(0).buttons[PointerEventData.InputButton.Left];
            GameObject under = data.pointerCurrentRaycast.gameObject;
            if (state == PointerEventData.FramePressState.Pressed)
                pressed = under;
            else if (state == PointerEventData.FramePressState.PressedAndReleased || state == PointerEventData.FramePressState.Released && pressed == under)
                for (var t = under?.transform; t != null; t = t.parent)
                    if (t.TryGetComponent(out Button button))
                    {
                        button.onClick.Invoke();
                        break;
                    }
            if (state == PointerEventData.FramePressState.Released)
                pressed = null;
        }
    }
}

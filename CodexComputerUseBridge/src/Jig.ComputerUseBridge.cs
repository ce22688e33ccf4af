using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Codex.ComputerUseBridge
{
    /// <summary>
    /// Installs the native macOS input module on the scene's EventSystem and removes other input modules.
    /// </summary>
    public static class ComputerUseBridgeInstaller
    {
        private const string LOG_PREFIX = "[ComputerUseBridge]";

        public static void EnsureInstalled()
        {
            // This looks for an existing EventSystem first and creates one only when the scene has
            // none.
            EventSystem eventSystem = UnityEngine.Object.FindAnyObjectByType<EventSystem>();
            if (eventSystem == null)
            {
                eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
                Debug.Log($"{LOG_PREFIX} Created EventSystem.");
            }

            ComputerUseNativeMacInputModule nativeModule;
            // This is reused when it is already present, so repeated calls never add a second
            // copy.
            if (!eventSystem.TryGetComponent<ComputerUseNativeMacInputModule>(out nativeModule))
            {
                nativeModule = eventSystem.gameObject.AddComponent<ComputerUseNativeMacInputModule>();
                Debug.Log($"{LOG_PREFIX} Added {nameof(ComputerUseNativeMacInputModule)}.");
            }

            // Any other module on the same EventSystem would compete to process events, so every
            // module except the native one is disabled and destroyed.
            BaseInputModule[] modules = eventSystem.GetComponents<BaseInputModule>();
            for (int i = 0; i < modules.Length; i++)
            {
                BaseInputModule module = modules[i];
                if (module == null || module == nativeModule)
                {
                    continue;
                }

                Debug.Log($"{LOG_PREFIX} Disabled {module.GetType().Name}.");
                // Disabling first stops the module from running this frame, because Destroy only
                // takes effect at the end of the frame.
                module.enabled = false;
                UnityEngine.Object.Destroy(module);
            }

            // This re-enables the module in case it had been disabled earlier.
            nativeModule.enabled = true;
            Debug.Log($"{LOG_PREFIX} Installed on {eventSystem.name}.");
        }
    }

    /// <summary>
    /// StandaloneInputModule variant that reads mouse position/button state from the native macOS bridge.
    /// </summary>
    public sealed class ComputerUseNativeMacInputModule : StandaloneInputModule
    {
        private const string LOG_PREFIX = "[ComputerUseBridge]";

        private readonly MouseState mouseState = new MouseState();
        private Vector2 lastNativePosition;
        private bool hasNativePosition;
        private bool nativeLeftButtonDown;

        public static event Action<Vector2> NativePointerDown;
        public static event Action<Vector2> NativePointerDrag;
        public static event Action<Vector2> NativePointerUp;
        public static bool HasReceivedNativePointerEvent { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            if (NativeEvents.TryInstall())
            {
                Debug.Log($"{LOG_PREFIX} Native macOS input monitor installed.");
            }
            else
            {
                Debug.LogWarning($"{LOG_PREFIX} Native macOS input monitor is unavailable; falling back to Unity mouse position.");
            }
        }

        /// <summary>
        /// Rebuilds the left pointer each frame, preferring native macOS input, then mirrors it
        /// onto right and middle. Native button events override Unity's left-button state, while
        /// right and middle always come from Unity input.
        /// </summary>
        protected override MouseState GetMousePointerEventData(int id)
        {
            PointerEventData leftData;
            bool created = GetPointerData(kMouseLeftId, out leftData, true);

            leftData.Reset();

            Vector2 position = GetPointerPosition();
            Vector2 nativePosition;
            int nativeEventType;
            // Consuming removes the queued button event, so it must be read exactly once per
            // frame. A second call in the same frame would miss it.
            bool hasFreshNativeEvent = NativeEvents.TryConsumeMouseButtonEvent(out nativePosition, out nativeEventType);

            if (hasFreshNativeEvent)
            {
                // The button event's own position takes precedence over the latest move position,
                // so a press or release lands where it happened rather than where the pointer
                // later moved.
                position = NativeEvents.ConvertWindowPointsToUnityPosition(nativePosition);
                lastNativePosition = position;
                hasNativePosition = true;
            }

            // A freshly created pointer starts at the current position, so its first delta is zero
            // instead of a jump from the origin.
            if (created)
            {
                leftData.position = position;
            }

            if (Cursor.lockState == CursorLockMode.Locked)
            {
                // While the cursor is locked, the pointer is parked off-screen at (-1, -1) with no
                // delta, so nothing is hovered or dragged.
                leftData.position = new Vector2(-1f, -1f);
                leftData.delta = Vector2.zero;
            }
            else
            {
                leftData.delta = position - leftData.position;
                leftData.position = position;
            }

            leftData.scrollDelta = input.mouseScrollDelta;
            leftData.button = PointerEventData.InputButton.Left;
            eventSystem.RaycastAll(leftData, m_RaycastResultCache);

            RaycastResult firstRaycast = FindFirstRaycast(m_RaycastResultCache);
            leftData.pointerCurrentRaycast = firstRaycast;
            // The shared cache is cleared so the next raycast starts empty.
            m_RaycastResultCache.Clear();

            PointerEventData rightData;
            GetPointerData(kMouseRightId, out rightData, true);
            rightData.Reset();
            CopyFromTo(leftData, rightData);
            rightData.button = PointerEventData.InputButton.Right;

            PointerEventData middleData;
            GetPointerData(kMouseMiddleId, out middleData, true);
            middleData.Reset();
            CopyFromTo(leftData, middleData);
            middleData.button = PointerEventData.InputButton.Middle;

            PointerEventData.FramePressState leftState = StateForMouseButton(0);
            // While a native press is active, Unity's own left-button state is ignored. Otherwise
            // a Unity release could end the native press early.
            if (nativeLeftButtonDown)
            {
                leftState = PointerEventData.FramePressState.NotChanged;
            }

            if (hasFreshNativeEvent)
            {
                switch (nativeEventType)
                {
                    // Type 1 starts a native press.
                    case 1:
                        HasReceivedNativePointerEvent = true;
                        nativeLeftButtonDown = true;
                        leftState = PointerEventData.FramePressState.Pressed;
                        NativePointerDown?.Invoke(position);
                        break;
                    // Type 2 ends a press. If no press was seen, the release is reported as
                    // PressedAndReleased, so UI still receives a full click.
                    case 2:
                        HasReceivedNativePointerEvent = true;
                        if (nativeLeftButtonDown)
                        {
                            NativePointerDrag?.Invoke(position);
                        }
                        NativePointerUp?.Invoke(position);
                        leftState = nativeLeftButtonDown
                            ? PointerEventData.FramePressState.Released
                            : PointerEventData.FramePressState.PressedAndReleased;
                        nativeLeftButtonDown = false;
                        break;
                    // Type 3 is a drag. A drag that arrives without a preceding press is treated
                    // as the press itself.
                    case 3:
                        HasReceivedNativePointerEvent = true;
                        NativePointerDrag?.Invoke(position);
                        leftState = nativeLeftButtonDown
                            ? PointerEventData.FramePressState.NotChanged
                            : PointerEventData.FramePressState.Pressed;
                        nativeLeftButtonDown = true;
                        break;
                }
            }
            else if (nativeLeftButtonDown && !NativeEvents.IsLeftMouseButtonPressed())
            {
                NativePointerUp?.Invoke(position);
                leftState = PointerEventData.FramePressState.Released;
                nativeLeftButtonDown = false;
            }

            mouseState.SetButtonState(PointerEventData.InputButton.Left, leftState, leftData);
            mouseState.SetButtonState(PointerEventData.InputButton.Right, StateForMouseButton(1), rightData);
            mouseState.SetButtonState(PointerEventData.InputButton.Middle, StateForMouseButton(2), middleData);

            return mouseState;
        }

        /// <summary>
        /// Returns the latest native position if there is one, otherwise the last known native
        /// position, and only falls back to Unity's mouse before any native position has been seen.
        /// Once a native position exists, Unity's mouse is never used again.
        /// </summary>
        private Vector2 GetPointerPosition()
        {
            Vector2 nativeWindowPointPosition;
            if (NativeEvents.TryGetLastMouseEvent(out nativeWindowPointPosition))
            {
                lastNativePosition = NativeEvents.ConvertWindowPointsToUnityPosition(nativeWindowPointPosition);
                hasNativePosition = true;
                return lastNativePosition;
            }

            if (hasNativePosition)
            {
                return lastNativePosition;
            }

            return input.mousePosition;
        }

        private static class NativeEvents
        {
            // Set once the monitor is installed; until then the queries below answer that there
            // is no native event, so the module stays on Unity input.
            private static bool installed;

            [DllImport("CodexComputerUseNativeEvents")]
            private static extern void CodexComputerUseInstallEventMonitor();

            [DllImport("CodexComputerUseNativeEvents")]
            private static extern bool CodexComputerUseGetLastMouseEvent(
                out float x,
                out float y,
                out int type,
                out double timestamp);

            [DllImport("CodexComputerUseNativeEvents")]
            private static extern bool CodexComputerUseConsumeMouseButtonEvent(
                out float x,
                out float y,
                out int type,
                out double timestamp);

            [DllImport("CodexComputerUseNativeEvents")]
            private static extern bool CodexComputerUseIsLeftMouseButtonPressed();

            [DllImport("CodexComputerUseNativeEvents")]
            private static extern bool CodexComputerUseGetMainWindowInfo(
                out float backingScale,
                out float width,
                out float height);

            public static bool TryInstall()
            {
                // A missing native library, or a missing entry point, raises an exception here.
                // The exception is caught and logged so the module falls back to Unity input
                // instead of failing in Awake.
                try
                {
                    CodexComputerUseInstallEventMonitor();
                    installed = true;
                    return true;
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    return false;
                }
            }

            public static bool TryGetLastMouseEvent(out Vector2 position)
            {
                position = Vector2.zero;
                if (!installed)
                {
                    return false;
                }

                float x;
                float y;
                int type;
                double timestamp;
                bool ok = CodexComputerUseGetLastMouseEvent(out x, out y, out type, out timestamp);
                if (ok)
                {
                    position = new Vector2(x, y);
                }

                return ok;
            }

            public static bool TryConsumeMouseButtonEvent(out Vector2 position, out int type)
            {
                position = Vector2.zero;
                type = 0;
                if (!installed)
                {
                    return false;
                }

                float x;
                float y;
                double timestamp;
                bool ok = CodexComputerUseConsumeMouseButtonEvent(out x, out y, out type, out timestamp);
                if (ok)
                {
                    position = new Vector2(x, y);
                }

                return ok;
            }

            public static bool IsLeftMouseButtonPressed()
            {
                return CodexComputerUseIsLeftMouseButtonPressed();
            }

            /// <summary>
            /// Scales window points to Screen pixels. For example, a 1280x800 window with Screen at
            /// 2560x1600 maps (100, 50) to (200, 100).
            /// </summary>
            public static Vector2 ConvertWindowPointsToUnityPosition(Vector2 windowPointPosition)
            {
                float backingScale;
                float windowWidth;
                float windowHeight;
                if (CodexComputerUseGetMainWindowInfo(out backingScale, out windowWidth, out windowHeight))
                {
                    // If a window size is zero or negative, the backing scale is used for that
                    // axis instead, which avoids dividing by zero.
                    float xScale = windowWidth > 0 ? Screen.width / windowWidth : backingScale;
                    float yScale = windowHeight > 0 ? Screen.height / windowHeight : backingScale;
                    return new Vector2(windowPointPosition.x * xScale, windowPointPosition.y * yScale);
                }

                // If window info cannot be read, the position is returned without scaling.
                return windowPointPosition;
            }
        }
    }
}

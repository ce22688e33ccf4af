// Stand-in of the Unity player: runs start-up methods, the frame loop, the lifecycle messages,
// coroutines and tweens, and takes the OS side (mouse, touches, screen, focus, the native mouse monitor).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        public static IEnumerable<GameObject> Objects => scene;
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(MonoBehaviour owner, Stack<IEnumerator> stack)> routines = new List<(MonoBehaviour, Stack<IEnumerator>)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool started;

        /// <summary>Runs every [RuntimeInitializeOnLoadMethod] of the caller's assemblies, once a process.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Start()
        {
            if (started) return;
            started = true;
            var seen = new HashSet<string>();
            var pending = new Stack<Assembly>(new[] { Assembly.GetCallingAssembly() });
            while (pending.Count > 0)
            {
                var assembly = pending.Pop();
                foreach (var method in assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))))
                    Invoke(method, null);
                foreach (var reference in assembly.GetReferencedAssemblies().Where(r => seen.Add(r.Name) && !r.Name.StartsWith("System") && !r.Name.StartsWith("Microsoft") && !r.Name.StartsWith("xunit") && r.Name != "netstandard"))
                    pending.Push(Assembly.Load(reference));
            }
        }

        /// <summary>Destroys the whole scene at once and drops its routines and tweens, for a new scene.</summary>
        public static void Clear()
        {
            foreach (var go in scene.Where(g => g.transform.parent == null).ToList())
                DestroyNow(go);
            scene.Clear();
            pendingDestroy.Clear();
            routines.Clear();
            DG.Tweening.DOTween.KillAll();
            Cursor.lockState = CursorLockMode.None;
            SetMouse(Vector2.zero, false);
            EndInputFrame();
        }

        public static void Frame(float deltaTime = 1 / 60f)
        {
            var live = scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.awoken).ToList();
            foreach (var b in live.Where(b => !b.started && Runs(b)))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in live.Where(b => b.started && Runs(b))) Call(b, "Update");
            foreach (var routine in routines.ToList())
                if (routine.owner == null || !routine.owner.gameObject.activeInHierarchy || Step(routine.stack))
                    routines.Remove(routine);
            DG.Tweening.DOTween.Step(deltaTime);
            foreach (var b in live.Where(b => b.started && Runs(b))) Call(b, "LateUpdate");
            EndInputFrame();
            foreach (var obj in pendingDestroy.ToList()) DestroyNow(obj);
            pendingDestroy.Clear();
        }

        /// <summary>Runs frames at 60 a second for the given time.</summary>
        public static void Wait(float seconds)
        {
            for (int i = 0; i < MathF.Round(seconds * 60); i++) Frame();
        }

        static bool Runs(Behaviour b) => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

        internal static T Find<T>() where T : Object =>
            scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        /// <summary>Calls a lifecycle message by name, private and inherited ones included; logs what it throws.</summary>
        internal static void Call(Component target, string message)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); method == null && type != null; type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            if (method != null) Invoke(method, target);
        }

        static void Invoke(MethodInfo method, object target)
        {
            // The return value is dropped here, so a Start or other message declared as
            // IEnumerator only creates its iterator and runs none of its body. Unity starts such a
            // Start as a coroutine.
            try { method.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.destroyed) Call(c, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (var c in go.components.ToList())
            {
                if (active) Awaken(c);
                else if (c is Behaviour b && b.enabled && c.awoken) Call(c, "OnDisable");
            }
            foreach (var child in go.transform.children.ToList().Where(t => t.gameObject.activeSelf))
                ActivationChanged(child.gameObject, active);
        }

        internal static void Destroy(Object obj) => pendingDestroy.Add(obj);

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ActivationChanged(go, false);
                go.activeSelf = false;
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyNow(c);
                go.transform.SetParent(null);
                scene.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabled && c.awoken && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
                if (c.awoken) Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var stack = new Stack<IEnumerator>(new[] { routine });
            // The routine starts here even when the owner's GameObject is inactive. Unity refuses
            // that call with an error and does not run the coroutine.
            if (!Step(stack)) routines.Add((owner, stack));
            return new Coroutine();
        }

        /// <summary>Runs a coroutine to its next yield; true once it has ended.</summary>
        static bool Step(Stack<IEnumerator> stack)
        {
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                if (top.Current is AsyncOperation waiting && !waiting.isDone) return false;
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); return true; }
                if (!more) stack.Pop();
                else if (top.Current is IEnumerator nested) stack.Push(nested);
                else return false;
            }
            return true;
        }

        // The OS side.

        public static void SetMouse(Vector2 position, bool leftPressed)
        {
            Input.mousePosition = position;
            if (Input.held[0] != leftPressed)
                (leftPressed ? Input.down : Input.up)[0] = true;
            Input.held[0] = leftPressed;
        }

        /// <summary>Touches for the next frame; Unity maps the first one onto the mouse.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            Input.touches.AddRange(touches);
            if (touches.Length > 0) SetMouse(touches[0].position, touches[0].phase != TouchPhase.Ended);
        }

        static void EndInputFrame()
        {
            Array.Clear(Input.down);
            Array.Clear(Input.up);
            Input.touches.Clear();
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetFocus(bool focused) => Application.SetFocus(focused);

        // The native mouse monitor's device side (stubs/native/CodexComputerUseNativeEvents.c).
        public enum NativeMouse { Move = 0, Down = 1, Up = 2, Drag = 3 }

        [DllImport("CodexComputerUseNativeEvents", EntryPoint = "CodexComputerUsePostMouseEvent")]
        public static extern void PostNativeMouseEvent(NativeMouse type, float x, float y);

        [DllImport("CodexComputerUseNativeEvents", EntryPoint = "CodexComputerUseSetLeftMouseButton")]
        public static extern void SetNativeLeftButton(int pressed);

        [DllImport("CodexComputerUseNativeEvents", EntryPoint = "CodexComputerUseSetMainWindow")]
        public static extern void SetNativeWindow(float backingScale, float width, float height);
    }
}

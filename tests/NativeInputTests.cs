using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Codex.ComputerUseBridge;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static UnityEngine.Player.NativeMouse;
using M = Codex.ComputerUseBridge.ComputerUseNativeMacInputModule;

namespace Tests
{
    /// <summary>A fresh copy of the player, the app and the bridge, on a machine without the native mouse monitor.</summary>
    class WithoutNativeMonitor : AssemblyLoadContext
    {
        /// <summary>
        /// The four named assemblies are loaded again from the test folder, giving this context its
        /// own statics and player; returning null for any other name hands it to the default
        /// context.
        /// </summary>
        protected override Assembly Load(AssemblyName name) =>
            new[] { "Example", "QuanoRen", "CodexComputerUseBridge", "UnityEngine" }.Contains(name.Name)
                ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;

        /// <summary>
        /// Loading the native events library fails as if it were missing; IntPtr.Zero for any other
        /// name lets the runtime resolve it as usual.
        /// </summary>
        protected override IntPtr LoadUnmanagedDll(string name) =>
            name == "CodexComputerUseNativeEvents" ? throw new DllNotFoundException(name) : IntPtr.Zero;
    }

    // After the gizmo tests by name: native events switch the gizmo arrows off Unity input for good.
    public class NativeInputTests
    {
        /// <summary>
        /// Each native event is followed by one frame so the module processes it before the next
        /// one is posted.
        /// </summary>
        static void Post(Player.NativeMouse type, float x, float y)
        {
            Player.PostNativeMouseEvent(type, x, y);
            Player.Frame();
        }

        /// <summary>
        /// Press and release on separate frames, so each is seen as its own button state rather
        /// than one pressed-and-released frame.
        /// </summary>
        static void Click(Vector2 at)
        {
            Player.SetMouse(at, true);
            Player.Frame();
            Player.SetMouse(at, false);
            Player.Frame();
        }

        [Fact]
        public void MouseClickTogglesSoundBeforeAnyNativeEvent()
        {
            var s = Scene.Build();
            // Screen point (1220, 740) is where the sound toggle sits in the 1280 by 800 scene;
            // the first click turns it off with volume 0, the second back on with volume 1.
            Click(new Vector2(1220, 740));
            Assert.Equal((0f, false), (AudioListener.volume, s.SoundToggle.IsOn));
            Click(new Vector2(1220, 740));
            Assert.Equal((1f, true), (AudioListener.volume, s.SoundToggle.IsOn));
        }

        [Fact]
        public void WithoutTheNativeMonitorTheMouseStillClicks()
        {
            var context = new WithoutNativeMonitor();
            var unity = context.LoadFromAssemblyName(new AssemblyName("UnityEngine"));
            // Types must come from the loaded copy, so calls go through reflection on its
            // UnityEngine assembly.
            object Call(string type, string method, params object[] args) => unity.GetType("UnityEngine." + type).GetMethod(method).Invoke(null, args);
            var build = context.LoadFromAssemblyName(new AssemblyName("Example")).GetType("Scene").GetMethod("Build");
            // Building the scene in this context logs the fallback because the native library
            // fails to load.
            Assert.Contains("unavailable; falling back to Unity mouse position", Log.Of(() => build.Invoke(null, null)));
            var at = Activator.CreateInstance(unity.GetType("UnityEngine.Vector2"), 1220f, 740f);
            Assert.DoesNotContain("Exception", Log.Of(() =>
            {
                foreach (var down in new[] { true, false })
                {
                    Call("Player", "SetMouse", at, down);
                    // Reflection does not fill in optional arguments, so the frame length is
                    // passed explicitly.
                    Call("Player", "Frame", 1 / 60f);
                }
            }));
            // Volume 0 after one press and release matches the first click in the test above, so
            // the Unity mouse still reaches the toggle.
            Assert.Equal(0f, unity.GetType("UnityEngine.AudioListener").GetProperty("volume").GetValue(null));
        }

        [Fact]
        public void TextureCellLabelsAndAddsCallbacks()
        {
            var s = Scene.Build();
            var label = s.TextureCell.GetComponentInChildren<TMP_Text>();
            var calls = "";
            // With a label the cell shows it; without one it shows the type name. Callbacks from
            // both calls are kept, so the buttons run u then U and r then R.
            s.TextureCell.SetForType("normal", () => calls += "u", () => calls += "r", "Normal map");
            Assert.Equal("Normal map", label.text);
            s.TextureCell.SetForType("normal", () => calls += "U", () => calls += "R");
            Assert.Equal("normal", label.text);
            s.UploadButton.onClick.Invoke();
            s.RemoveButton.onClick.Invoke();
            Assert.Equal("uUrR", calls);
        }

        [Fact]
        public void InstallerCreatesOrReplacesAndIsIdempotent()
        {
            Player.Clear();
            // From an empty scene the installer creates an EventSystem carrying the bridge module.
            Assert.Contains("Created EventSystem", Log.Of(ComputerUseBridgeInstaller.EnsureInstalled));
            Assert.NotNull(UnityEngine.Object.FindAnyObjectByType<EventSystem>().GetComponent<M>());

            Player.Clear();
            var es = new GameObject("ES").AddComponent<EventSystem>();
            var old = es.gameObject.AddComponent<StandaloneInputModule>();
            var log = Log.Of(ComputerUseBridgeInstaller.EnsureInstalled);
            Assert.DoesNotContain("Created", log);
            Assert.Contains("Added ComputerUseNativeMacInputModule", log);
            // The existing StandaloneInputModule is disabled at once and gone after the next
            // frame; == is used because a destroyed Unity object compares equal to null while the
            // reference itself is not null.
            Assert.False(old.enabled);
            Player.Frame();
            Assert.True(old == null);
            Assert.Single(es.GetComponents<BaseInputModule>());
            // A second run adds nothing and keeps the same single EventSystem and module.
            log = Log.Of(ComputerUseBridgeInstaller.EnsureInstalled);
            Assert.DoesNotContain("Added", log);
            Assert.Single(es.GetComponents<BaseInputModule>());
            Assert.Same(es, UnityEngine.Object.FindAnyObjectByType<EventSystem>());
        }

        [Fact]
        public void NativePressScalesWindowPointsToScreen()
        {
            Scene.Build();
            Vector2 got = default;
            Action<Vector2> down = p => got = p;
            M.NativePointerDown += down;
            try
            {
                Player.SetScreen(2560, 1600);
                // Scale 2 with a 1280 by 800 window on a 2560 by 1600 screen maps window point
                // (100, 50) to (200, 100).
                Player.SetNativeWindow(2, 1280, 800);
                Post(Down, 100, 50);
                Assert.Equal(new Vector2(200, 100), got);
                // Each press is ended with Up before the window settings change.
                Post(Up, 100, 50);
                // With a zero-sized window the expected (300, 150) is the point times the scale 3
                // alone.
                Player.SetNativeWindow(3, 0, 0);
                Post(Down, 100, 50);
                Assert.Equal(new Vector2(300, 150), got);
                Post(Up, 100, 50);
            }
            finally
            {
                M.NativePointerDown -= down;
                Player.SetScreen(1280, 800);
                Player.SetNativeWindow(1, 1280, 800);
            }
        }

        [Fact]
        public void NativeEventsClickButtonsAndRaiseEvents()
        {
            var s = Scene.Build();
            Player.SetNativeWindow(1, 1280, 800);
            var seen = "";
            Action<Vector2> down = p => seen += "D", drag = p => seen += "M", up = p => seen += "U";
            M.NativePointerDown += down;
            M.NativePointerDrag += drag;
            M.NativePointerUp += up;
            try
            {
                // An Up with no Down before it is still reported as U, and the toggle is expected
                // off with volume 0 afterwards.
                Post(Up, 1220, 740);
                Assert.Equal((0f, false), (AudioListener.volume, s.SoundToggle.IsOn));
                Post(Down, 1220, 740);
                Post(Drag, 1225, 745);
                Click(new Vector2(1225, 745)); // Unity's button is ignored during a native press
                Post(Up, 1225, 745);
                // The string shows the stray U, then D, two M entries and the final U, and the
                // native press and release have switched the toggle back on.
                Assert.Equal("UDMMU", seen);
                Assert.Equal((1f, true), (AudioListener.volume, s.SoundToggle.IsOn));

                seen = "";
                Post(Down, 1220, 740);
                // Clearing the native left button without an Up event still raises U, and the
                // toggle flips off.
                Player.SetNativeLeftButton(0);
                Player.Frame();
                Assert.Equal("DU", seen);
                Assert.False(s.SoundToggle.IsOn);

                // While the cursor is locked a native press and release leave the toggle as it
                // was.
                Cursor.lockState = CursorLockMode.Locked;
                Post(Down, 1220, 740);
                Post(Up, 1220, 740);
                Assert.False(s.SoundToggle.IsOn);
            }
            finally
            {
                M.NativePointerDown -= down;
                M.NativePointerDrag -= drag;
                M.NativePointerUp -= up;
                Cursor.lockState = CursorLockMode.None;
            }
        }

        [Fact]
        public void NativeDragMovesGizmoThenUnityInputIsIgnored()
        {
            var s = Scene.Build();
            Player.SetNativeWindow(1, 1280, 800);
            var gizmo = s.TranslateGizmo.transform;
            var arrow = s.TranslateGizmo.GetComponentInChildren<QuanoRen.TranslateArrowController>().transform;
            // The arrow's screen point is the press target; the drag then goes 40 pixels right in
            // two steps.
            Vector2 p = s.Camera.WorldToScreenPoint(arrow.position);
            Post(Down, p.x, p.y);
            Post(Drag, p.x + 20, p.y);
            Post(Up, p.x + 40, p.y);
            var moved = gizmo.position;
            // Only X should change; Y and Z stay 0 to four places.
            Assert.True(moved.x > 0.3f, moved.ToString());
            Assert.Equal(0f, moved.y, 4);
            Assert.Equal(0f, moved.z, 4);

            // The arrow has moved, so its screen point is taken again before the Unity-mouse drag,
            // which must leave the gizmo where the native drag put it.
            p = s.Camera.WorldToScreenPoint(arrow.position);
            Player.SetMouse(p, true);
            Player.Frame();
            Player.SetMouse(p + new Vector2(40, 0), true);
            Player.Frame();
            Click(p + new Vector2(40, 0));
            Assert.Equal(moved, gizmo.position);
        }
    }
}

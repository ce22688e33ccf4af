using System;
using System.Linq;
using QuanoRen.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GizmoTests
    {
        readonly Scene s;
        Transform G => s.TranslateGizmo.transform;

        public GizmoTests()
        {
            UIController.IsPopupVisible = false;
            Player.SetScreen(1280, 800);
            s = Scene.Build();
            Player.Frame();
        }

        Vector2 At(Vector3 world) => s.Camera.WorldToScreenPoint(world);
        void Mouse(Vector3 world, bool down) { Player.SetMouse(At(world), down); Player.Frame(); }
        void Touch(Vector3 world, TouchPhase phase) { Player.SetTouches(new Touch { position = At(world), phase = phase }); Player.Frame(); }

        /// <summary>
        /// Each axis is compared after rounding to three decimal places, so small float drift does
        /// not fail a test.
        /// </summary>
        static void Near(Vector3 e, Vector3 a)
        {
            Assert.Equal(e.x, a.x, 3);
            Assert.Equal(e.y, a.y, 3);
            Assert.Equal(e.z, a.z, 3);
        }

        void Held(bool held)
        {
            Assert.Equal(held, JigSingleton<InputManager>.Instance.IsUsingGizmo);
            Assert.Equal(held, JigSingleton<GizmoManager>.Instance.ArrowSelected);
            // The orbit's Interact flag must be the inverse of the other two: off while an arrow
            // is held, on otherwise.
            Assert.Equal(!held, s.Camera.GetComponent<bl_CameraOrbit>().Interact);
        }

        [Fact]
        public void DraggingTheXArrowMovesTheGizmoAlongXClampedTimesSensitivity()
        {
            s.TranslateGizmo.Sensitivity = 1.5f;
            var x = s.TranslateGizmo.XArrow.transform.position;
            Mouse(x, true);
            Held(true);
            // The long move toward x = 10 is expected to stop the gizmo at x = 3, the clamp in the
            // test name, rather than following the mouse times 1.5.
            Mouse(new Vector3(10, 0, 0), true);
            Near(new Vector3(3, 0, 0), G.position);
            // The next half unit along X adds 0.5 × 1.5 = 0.75, giving 3.75, while the 0.3 on Y is
            // dropped.
            Mouse(new Vector3(10.5f, 0.3f, 0), true);
            Near(new Vector3(3.75f, 0, 0), G.position);
            Mouse(Vector3.zero, false);
            Held(false);
        }

        [Fact]
        public void YByMouseAndZByTouchDragARotatedGizmoAlongItsOwnAxes()
        {
            G.rotation = Quaternion.Euler(30, 40, 0);
            Player.Frame();
            var y = s.TranslateGizmo.YArrow.transform.position;
            Mouse(y, true);
            // The move has 0.5 along the gizmo's own up and 0.3 along its right; only the up part
            // is expected to count, so the gizmo ends at up × 0.5 from the origin.
            Mouse(y + G.up * 0.5f + G.right * 0.3f, true);
            Mouse(y, false);
            Near(G.up * 0.5f, G.position);

            var start = G.position;
            var z = s.TranslateGizmo.ZArrow.transform.position;
            Touch(z, TouchPhase.Began);
            Held(true);
            // Same rule for a touch on Z: 0.5 along forward is kept and 0.3 along up is dropped.
            Touch(z + G.forward * 0.5f + G.up * 0.3f, TouchPhase.Moved);
            Touch(z, TouchPhase.Ended);
            Held(false);
            Near(start + G.forward * 0.5f, G.position);
        }

        [Fact]
        public void MissesSecondArrowsPopupsAndTwoTouchesStartNothing()
        {
            var x = s.TranslateGizmo.XArrow.transform.position;
            // Each case makes some press, then moves the mouse one unit right of the X arrow; the
            // gizmo must neither enter drag mode nor leave the origin, and the release ends the
            // case.
            void Try(Action press)
            {
                press();
                Mouse(x + Vector3.right, true);
                Assert.False(JigSingleton<InputManager>.Instance.IsUsingGizmo);
                Near(Vector3.zero, G.position);
                Mouse(x, false);
            }
            Try(() => Mouse(new Vector3(0.5f, 2, 0), true));
            // With an arrow already marked selected, a fresh press on X counts as a second arrow;
            // the flag stays set for the later cases.
            JigSingleton<GizmoManager>.Instance.ArrowSelected = true;
            Try(() => Mouse(x, true));
            UIController.IsPopupVisible = true;
            // The popup flag is static, so it is cleared in finally to keep it from leaking into
            // other tests.
            try { Try(() => Mouse(x, true)); }
            finally { UIController.IsPopupVisible = false; }
            Try(() =>
            {
                // Two touches at once, one of them on the arrow, must not start a drag either.
                Player.SetTouches(new Touch { position = At(x) }, new Touch { position = At(Vector3.zero) });
                Player.Frame();
            });
        }

        [Fact]
        public void AnEdgeOnArrowFadesOutThenLosesItsColliderAndComesBack()
        {
            var material = s.TranslateGizmo.XArrow.GetComponent<Renderer>().material;
            var collider = s.TranslateGizmo.XArrow.GetComponent<Collider>();
            void After(float seconds, float alpha, bool on)
            {
                Player.Wait(seconds);
                Assert.Equal(alpha, material.color.a, 2);
                Assert.Equal(on, collider.enabled);
            }
            // At 70 degrees about Y the X arrow stays opaque and hittable; at 80 degrees alpha
            // reaches 0.5 after 0.15 s and 0, with the collider off, by 0.35 s.
            G.rotation = Quaternion.Euler(0, 70, 0);
            After(0.4f, 1, true);
            G.rotation = Quaternion.Euler(0, 80, 0);
            After(0.15f, 0.5f, true);
            After(0.2f, 0, false);
            // Turning back, alpha climbs to 0.5 after 0.15 s but the collider stays off until
            // alpha is back at 1.
            G.rotation = Quaternion.identity;
            After(0.15f, 0.5f, false);
            After(0.2f, 1, true);
        }

        [Fact]
        public void ScaleGizmoSetSizeThinsTheArrowsAndSizesTheCube()
        {
            s.ScaleGizmo.SetSize(5 / 9f, 2);
            // Children are found by scanning every player object for this parent; the one named
            // Cube should be 0.9 on each axis and the three others (0.5, 2, 0.5).
            var parts = Player.Objects.Where(g => g.transform.parent == s.ScaleGizmo.transform).ToList();
            Assert.Equal(4, parts.Count);
            foreach (var part in parts)
                Near(part.name == "Cube" ? Vector3.one * 0.9f : new Vector3(0.5f, 2, 0.5f), part.transform.localScale);
        }
    }
}

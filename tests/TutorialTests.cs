/*
 * Tests the tutorial's arrow nudges and pulsing circle, and the AR plane marker, against a freshly
 * built scene. The Wait helper advances time, then checks both arrows' x positions; their rest
 * values are -70 for the right arrow and 60 for the back arrow. The Circle helper checks the
 * circle's placement, size, alpha and scale around a given arrow.
 */
using QuanoRen;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own scene.
        /// </summary>
        readonly Scene s = Scene.Build();
        float RightX => s.RightArrow.anchoredPosition.x;
        float BackX => s.BackButtonArrow.anchoredPosition.x;

        void Circle(RectTransform arrow, float alpha, float scale)
        {
            var c = s.Circle.rectTransform;
            Assert.True(c.gameObject.activeSelf);
            Assert.Equal(arrow.parent, c.parent);
            // Index 0 puts the circle first among its siblings, so it is drawn behind the arrow.
            Assert.Equal(0, c.GetSiblingIndex());
            // The circle's width must match the height of the arrow's parent.
            Assert.Equal(((RectTransform)arrow.parent).sizeDelta.y, c.sizeDelta.x, 2);
            Assert.Equal(alpha, s.Circle.color.a, 2);
            Assert.Equal(scale, c.localScale.x, 2);
        }

        void Wait(float seconds, float right, float back)
        {
            Player.Wait(seconds);
            Assert.Equal(right, RightX, 1);
            Assert.Equal(back, BackX, 1);
        }

        [Fact]
        public void FirstStageNudgesTheRightArrowAndPulsesTheCircleOverAndOver()
        {
            Assert.False(s.PresentHint.IsEnabled);
            // On the first stage, the cue comes at 1.6 s (1 + 0.6) and again at 4.2 s (2.6 + 1.6),
            // so it repeats every 2.6 s; in between, the circle fades to 0 while growing to 1.5.
            Wait(1, -70, 60);
            Wait(0.6f, -45, 60);
            Circle(s.RightArrow, 0.9f, 1);
            Player.Wait(0.6f);
            Circle(s.RightArrow, 0, 1.5f);
            Wait(0.4f, -70, 60);
            Wait(1.6f, -45, 60);
            Circle(s.RightArrow, 0.9f, 1);
        }

        [Fact]
        public void LastStageCuesTheBackButtonAndAMiddleStageNothing()
        {
            Player.Wait(1.3f);
            // Stage 2 counts as the last stage here: the back arrow moves from 60 to 35 and the
            // right arrow stays at rest.
            s.StageManager.GoToStage(2);
            Wait(0, -70, 60);
            Wait(1.6f, -70, 35);
            Circle(s.BackButtonArrow, 0.9f, 1);
            Wait(1, -70, 60);
            Player.Wait(1.3f);
            s.StageManager.GoToStage(1);
            Wait(0, -70, 60);
            Assert.False(s.Circle.gameObject.activeSelf);
            Wait(2, -70, 60);
        }

        [Fact]
        public void DisablingRestoresAndStopsListeningAndAnUnloadedJigWaitsForTheEventAndItsStageCount()
        {
            Player.Wait(1.3f);
            // Disabling re-enables the hint, hides the circle and resets the arrows; a later stage
            // change produces no nudge.
            s.Tutorial.gameObject.SetActive(false);
            Assert.True(s.PresentHint.IsEnabled);
            Assert.False(s.Circle.gameObject.activeSelf);
            Wait(0, -70, 60);
            s.StageManager.GoToStage(0);
            Wait(1.6f, -70, 60);

            // With the jig unloaded, enabling alone starts nothing; the nudge begins only after a
            // stage event.
            s.GameManager.IsJigLoaded = false;
            s.Tutorial.gameObject.SetActive(true);
            Assert.False(s.PresentHint.IsEnabled);
            Wait(1.6f, -70, 60);
            s.StageManager.GoToStage(0);
            Wait(1.6f, -45, 60);
            // With five stages, stage 4 becomes the last one and gets the back-button cue.
            s.StageManager.StageCount = 5;
            s.StageManager.GoToStage(4);
            Wait(1.6f, -70, 35);
        }

        [Fact]
        public void MarkerOnAndOffSetPulseSoundColourAndPromptAlsoOnDisableDestroyAndWithoutUI()
        {
            var m = s.PlaneMarker;
            var ar = JigSingleton<ARManager>.Instance;
            var outline = m.PlaneMarkerOutline.GetComponent<Renderer>().material;
            m.SetMarkerOn();
            Assert.True(m.IsOn && m.PlaneMarkerPulse.activeSelf && m.AudioSource.isPlaying);
            Assert.Equal(m.ActiveColour, outline.color);
            Assert.Equal(ar.TapToPlaceString, s.ARPlacementText.text);
            m.SetMarkerOff();
            Assert.False(m.IsOn || m.PlaneMarkerPulse.activeSelf);
            Assert.Equal(m.InactiveColour, outline.color);
            Assert.Equal(ar.FindSurfaceString, s.ARPlacementText.text);

            m.SetMarkerOn();
            // Disabling and destroying the marker must act like SetMarkerOff.
            m.gameObject.SetActive(false);
            Assert.False(m.IsOn || m.PlaneMarkerPulse.activeSelf);
            Assert.Equal(ar.FindSurfaceString, s.ARPlacementText.text);

            m.gameObject.SetActive(true);
            m.SetMarkerOn();
            Assert.DoesNotContain("Exception", Log.Of(() => { Object.Destroy(m.gameObject); Player.Frame(); }));
            Assert.False(m.IsOn);
            Assert.Equal(ar.FindSurfaceString, s.ARPlacementText.text);

            var again = Scene.Build();
            m = again.PlaneMarker;
            m.SetMarkerOn();
            Assert.True(m.PlaneMarkerPulse.activeSelf);
            // Without the UI controller, turning the marker off still works, but the prompt text
            // stays unchanged.
            Object.Destroy(again.UIController);
            Player.Frame();
            m.SetMarkerOff();
            Assert.False(m.IsOn || m.PlaneMarkerPulse.activeSelf);
            Assert.Equal(ar.TapToPlaceString, again.ARPlacementText.text);
            Assert.DoesNotContain("Exception", Log.Of(() => Scene.Build()));
        }

        [Fact]
        public void MoveToOffPositionParksTheMarkerInFrontOfTheCamera()
        {
            var cam = s.Camera.transform;
            var m = s.PlaneMarker.transform;
            cam.rotation = Quaternion.Euler(20, 30, 0);
            s.PlaneMarker.MoveToOffPosition();
            Player.Wait(0.3f);
            Vector3 at = cam.position + cam.forward * 2, turn = new Vector3(-69, 30, 0) - m.rotation.eulerAngles;
            Assert.Equal(0, (at - m.position).magnitude, 2);
            // C# % keeps the dividend's sign, so +540 before wrapping yields a value in [-180,
            // 180). For example, -69 against a reported 291 gives -360, then 0, 180, and finally
            // 0.
            foreach (var d in new[] { turn.x, turn.y, turn.z })
                Assert.Equal(0, (d % 360 + 540) % 360 - 180, 1);
        }
    }
}

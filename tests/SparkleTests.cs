/*
 * Tests the Sparkle updater through environment variables: without SPARKLE_FEED, initialization
 * fails and checks are refused. With a temp feed file, each check compares the feed's newest
 * version against SPARKLE_APP_VERSION and raises Sparkle's static events. The handlers record
 * those events as one string, so a whole outcome can be compared at once. The theory runs the
 * foreground and background checks with the same expectations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SparkleTests
    {
        /// <summary>
        /// Sets the variable in the C library's environment; an overwrite of 1 replaces any
        /// existing value.
        /// </summary>
        [DllImport("libc")] static extern int setenv(string name, string value, int overwrite);
        [DllImport("libc")] static extern int unsetenv(string name);
        /// <summary>
        /// A null value unsets the variable; the int result of either call is discarded.
        /// </summary>
        internal static void Env(string name, string value) => _ = value == null ? unsetenv(name) : setenv(name, value, 1);

        [Fact]
        public void WithoutFeedItFailsToInitializeAndRefusesChecks()
        {
            Env("SPARKLE_FEED", null);
            var s = Scene.Build();
            // The failure is expected during the first frame after building, not inside Build
            // itself.
            Assert.Contains("Error: [Sparkle] Failed to initialize", Log.Of(() => Player.Frame()));
            // Splitting by the warning and subtracting one counts its occurrences; two refused
            // checks give three pieces, so 2.
            Assert.Equal(2, Log.Of(() => { s.Sparkle.CheckForUpdates(); s.Sparkle.CheckForUpdatesInBackground(); })
                .Split("Warning: [Sparkle] Not initialized, cannot check for updates").Length - 1);
            Assert.False(s.Sparkle.CanCheckForUpdates());
            Assert.False(s.Sparkle.IsSessionInProgress());
        }

        [Theory, InlineData(false), InlineData(true)]
        public void ChecksFindNoneOrFailAndInstall(bool background)
        {
            // GetTempFileName creates an empty file whose path serves as the feed.
            var feed = Path.GetTempFileName();
            var events = new List<string>();
            Action<string> found = v => events.Add("found " + v), ready = v => events.Add("ready " + v), error = e => events.Add("error " + e);
            Action done = () => events.Add("done");
            // The events are static and outlive this test, so the finally block must unsubscribe
            // them.
            Sparkle.OnUpdateFound += found; Sparkle.OnUpdateReadyToInstall += ready; Sparkle.OnUpdateError += error; Sparkle.OnUpdateCheckCompleted += done;
            try
            {
                Env("SPARKLE_FEED", feed);
                var s = Scene.Build();
                // One frame lets Sparkle initialize while SPARKLE_FEED is set, before any check.
                Player.Frame();
                // Writes the newest version as a one-line feed, or deletes it when null, then runs
                // one check and joins the events it raised with "|".
                string Check(string newest, string app)
                {
                    if (newest == null) File.Delete(feed); else File.WriteAllText(feed, newest + "\n");
                    Env("SPARKLE_APP_VERSION", app);
                    events.Clear();
                    if (background) s.Sparkle.CheckForUpdatesInBackground(); else s.Sparkle.CheckForUpdates();
                    return string.Join("|", events);
                }

                // A plain string comparison would rank 2.10.0 below 2.9.1; the check must treat it
                // as newer.
                Assert.Equal("found 2.10.0|ready 2.10.0", Check("2.10.0", "2.9.1"));
                Assert.True(s.UpdateToast.activeSelf);
                Assert.True(s.Sparkle.IsUpdateReady());
                Assert.Contains("[Analytics] update_will_install", Log.Of(s.Sparkle.QuitAndStartNewVersion));

                // Hiding the toast lets the next step show that an up-to-date check does not
                // reopen it.
                s.UpdateToast.SetActive(false);
                Assert.Equal("done", Check("2.0.0", "2.0.0"));
                Assert.False(s.UpdateToast.activeSelf);
                Assert.DoesNotContain("Analytics", Log.Of(s.Sparkle.QuitAndStartNewVersion));

                // A missing feed must yield a non-blank error followed by completion.
                Assert.Matches(@"^error .*\S.*\|done$", Check(null, "2.0.0"));
            }
            finally
            {
                Sparkle.OnUpdateFound -= found; Sparkle.OnUpdateReadyToInstall -= ready; Sparkle.OnUpdateError -= error; Sparkle.OnUpdateCheckCompleted -= done;
                Env("SPARKLE_FEED", null);
                Env("SPARKLE_APP_VERSION", null);
                File.Delete(feed);
            }
        }
    }
}

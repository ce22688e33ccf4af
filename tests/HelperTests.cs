using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using QuanoRen;
using QuanoRen.Core.Helpers;
using QuanoRen.Core.Helpers.Logging;
using QuanoRen.Core.Helpers.Utilities;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HelperTests
    {
        [Fact]
        public void PostsToSlackWebhook()
        {
            var s = Scene.Build();
            // Binding to port 0 lets the OS pick a free port; the probe is stopped at once so
            // HttpListener can take the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            string error = null;
            // Post runs one webhook call: it creates the coroutine without starting it, starts it
            // on a scene component, answers the captured request with the given status and pumps
            // frames until the callback fires, returning method, content type and body joined by
            // spaces.
            string Post(Func<Action<string>, IEnumerator> post, int status)
            {
                bool called = false;
                var routine = post(e => { called = true; error = e; });
                var next = server.GetContextAsync();
                // No request may arrive before StartCoroutine, so creating the routine alone must
                // send nothing.
                Assert.False(next.Wait(200));
                s.Sparkle.StartCoroutine(routine);
                Assert.True(next.Wait(5000));
                var request = next.Result.Request;
                var sent = $"{request.HttpMethod} {request.ContentType} {new StreamReader(request.InputStream).ReadToEnd()}";
                next.Result.Response.StatusCode = status;
                next.Result.Response.Close();
                // Up to 500 frames 10 ms apart, about five seconds, give the response time to
                // reach the coroutine.
                for (int i = 0; i < 500 && !called; i++) { Thread.Sleep(10); Player.Frame(); }
                Assert.True(called);
                return sent;
            }

            // A message with no attachments still serialises an empty attachments array.
            Assert.Equal("POST application/json {\"text\":\"hi\",\"icon_emoji\":\":wave:\",\"attachments\":[]}",
                Post(cb => SlackWebhook.IPost(url, new SlackMessage("hi", ":wave:"), cb), 200));
            Assert.True(string.IsNullOrEmpty(error));

            string sent = null;
            // The colour (1, 0.5, 0) is expected as #FF7F00, the 0.5 channel coming out as 127
            // (7F); the 404 reply reaches the callback as its status line and is logged as a
            // warning.
            var log = Log.Of(() => sent = Post(cb => SlackWebhook.IPost(url, ":x:", "t", "title", "body", new Color(1, 0.5f, 0), "img", cb), 404));
            Assert.Equal("POST application/json {\"text\":\"t\",\"icon_emoji\":\":x:\",\"attachments\":[{\"title\":\"title\",\"text\":\"body\",\"color\":\"#FF7F00\",\"image_url\":\"img\"}]}", sent);
            Assert.Equal("HTTP/1.1 404 Not Found", error);
            Assert.Contains("Warning: Slack webhook post failed: HTTP/1.1 404 Not Found", log);
        }

        [Fact]
        public void ExportsObjWithSubmeshesBothPathsFlipAndRegionalSeparators()
        {
            // Four vertices in two submeshes: submesh 0 holds two triangles and submesh 1 one, all
            // sharing the vertex array.
            var m = new Mesh
            {
                vertices = new[] { new Vector3(1.5f, 2, 3), new Vector3(2, 3, 4), new Vector3(3, 4, 5), new Vector3(4, 5, 6) },
                normals = Enumerable.Repeat(new Vector3(1, 0, 0), 4).ToArray(),
                uv = new[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) },
                subMeshCount = 2,
            };
            m.SetTriangles(new[] { 0, 1, 2, 0, 2, 3 }, 0);
            m.SetTriangles(new[] { 1, 2, 3 }, 1);
            var mf = new GameObject("m").AddComponent<MeshFilter>();
            mf.mesh = m;
            const string vt = "vt 0 1\nvt 1 1\nvt 1 0\nvt 0 0\n";
            // OBJ indices are 1-based and each corner repeats one index for position, UV and
            // normal, so vertex 0 becomes 1/1/1; submesh 1's triangle follows submesh 0's.
            var plain = "o m\nv 1.5 2 3\nv 2 3 4\nv 3 4 5\nv 4 5 6\n" + string.Concat(Enumerable.Repeat("vn 1 0 0\n", 4)) + vt
                + "f 1/1/1 2/2/2 3/3/3\nf 1/1/1 3/3/3 4/4/4\nf 2/2/2 3/3/3 4/4/4\n";
            Assert.Equal(plain, ObjExporter.MeshToString(mf, old: true));
            Assert.Equal(plain, ObjExporter.MeshToString(mf));
            // Flipping negates X of positions and normals and swaps the first two corners of each
            // face, so 1 2 3 becomes 2 1 3, reversing the winding that the mirror would otherwise
            // turn inside out.
            Assert.Equal("o m\nv -1.5 2 3\nv -2 3 4\nv -3 4 5\nv -4 5 6\n" + string.Concat(Enumerable.Repeat("vn -1 0 0\n", 4)) + vt
                + "f 2/2/2 1/1/1 3/3/3\nf 3/3/3 1/1/1 4/4/4\nf 3/3/3 2/2/2 4/4/4\n", ObjExporter.MeshToString(mf, flip: true));
            var path = Path.GetTempFileName();
            ObjExporter.MeshToFile(mf, path);
            Assert.Equal(plain, File.ReadAllText(path));
            File.Delete(path);

            // The German format uses a decimal comma, yet the expected text still has 1.5, so both
            // exporters must write numbers the same way in any culture.
            InGermanRegion(() =>
            {
                Assert.Equal(plain, ObjExporter.MeshToString(mf));
                Assert.Equal(plain, ObjExporter.MeshToString(mf, old: true));
            });
        }

        /// <summary>Runs the action with the macOS number format applied from de_DE, then puts locale and cultures back.</summary>
        static void InGermanRegion(Action action)
        {
            // LC_ALL may be unset, in which case null is saved and passed back to Env in the
            // finally.
            var (culture, defaultCulture, lcAll) = (CultureInfo.CurrentCulture, CultureInfo.DefaultThreadCurrentCulture, Environment.GetEnvironmentVariable("LC_ALL"));
            try
            {
                SparkleTests.Env("LC_ALL", "de_DE.UTF-8");
                MacOSNumberFormat.Apply();
                action();
            }
            finally
            {
                SparkleTests.Env("LC_ALL", lcAll);
                CultureInfo.CurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentCulture = defaultCulture;
            }
        }

        [Fact]
        public void SanitizesLabels()
        {
            // In the first case the leading and trailing underscores go, inner ones become spaces
            // and the trailing number and code are cut; in the others the second argument is
            // returned with every word after the first in lower case.
            Assert.Equal("CASES All no line art", JigLabelUtils.SanitizeLabelName("__CASES_All_no_line_art__6806334_BK001", "Model"));
            Assert.Equal("Big red chair", JigLabelUtils.SanitizeLabelName("Chair_01", "Big Red Chair"));
            Assert.Equal("Chair", JigLabelUtils.SanitizeLabelName("Chair_01", "Chair"));
        }

        [Serializable]
        public class Item : IHasKey<string>, IEffectivelyDefault
        {
            public string key;
            public int n;
            public string GetKey() => key;
            /// <summary>
            /// Items with n of 0 count as default, which is why item b is left out of the JSON
            /// below.
            /// </summary>
            public bool IsEffectivelyDefault => n == 0;
        }

        [Fact]
        public void LookupListSurvivesSerialization()
        {
            var list = new LookupList<string, Item> { ["a"] = new Item { key = "a", n = 1 }, ["b"] = new Item { key = "b" } };
            Assert.Equal("{\"_items\":[{\"key\":\"a\",\"n\":1}]}", JsonUtility.ToJson(list));

            // The raw list holds a duplicate key x, a null and an item with no key.
            var items = new List<Item> { new Item { key = "x", n = 1 }, null, new Item { n = 2 }, new Item { key = "x", n = 3 } };
            Scene.Set(list, "_items", items);
            // After deserialising one entry remains: the null and keyless items are gone, the
            // later x with n 3 replaced the earlier one, and the backing list is emptied.
            list.OnAfterDeserialize();
            Assert.Equal("x", Assert.Single(list).Key);
            Assert.Equal(3, list["x"].n);
            Assert.Empty(items);

            // Serialising refills the backing list from the one entry, and Clear empties both
            // views.
            list.OnBeforeSerialize();
            Assert.Single(items);
            list.Clear();
            Assert.Empty(list);
            Assert.Empty(items);
        }

        [Fact]
        public void AppliesMacNumberFormatAndAgainOnFocus()
        {
            Scene.Build();
            // Each culture gives its decimal and group separators joined, e.g. ",." for a comma
            // decimal and dot grouping; current and default thread cultures are split by |.
            string Separators() => string.Join("|", new[] { CultureInfo.CurrentCulture, CultureInfo.DefaultThreadCurrentCulture }
                .Select(c => c.NumberFormat.NumberDecimalSeparator + c.NumberFormat.NumberGroupSeparator));
            InGermanRegion(() =>
            {
                Assert.Equal(",.|,.", Separators());
                // Changing LC_ALL alone changes nothing, nor does losing focus; regaining focus
                // applies C, giving a dot decimal and an empty group separator, hence ".|.".
                SparkleTests.Env("LC_ALL", "C.UTF-8");
                Player.SetFocus(false);
                Assert.Equal(",.|,.", Separators());
                Player.SetFocus(true);
                Assert.Equal(".|.", Separators());
            });
        }

        [Fact]
        public void DashboardUrlsFollowDomain()
        {
            var domain = ServerIOCore.Domain;
            try
            {
                ServerIOCore.Domain = "a.test";
                // The URLs are read after the domain is set, so each is expected to reflect the
                // new domain rather than the one at start-up.
                Assert.All(new[] { WebUrls.DASHBOARD_URL, WebUrls.DASHBOARD_USERS_URL, WebUrls.DASHBOARD_PRICING_PAGE, WebUrls.DASHBOARD_LIBRARY },
                    u => Assert.StartsWith("https://dashboard.a.test/", u));
            }
            finally { ServerIOCore.Domain = domain; }
        }

        [Fact]
        public void RecorderHidesWatermark()
        {
            var s = Scene.Build();
            s.Watermark.SetActive(true);
            // One frame is enough for the recorder to turn the watermark off again.
            Player.Frame();
            Assert.False(s.Watermark.activeSelf);
        }
    }
}

// Stand-in of UnityWebRequest (UnityEngine.Networking), handing requests on to HttpClient, and of JsonUtility (UnityEngine).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler { internal byte[] data; }
    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) => this.data = data;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public override bool isDone => task.IsCompleted;
    }

    public class UnityWebRequest : IDisposable
    {
        readonly HttpClient client = new HttpClient();
        readonly HttpRequestMessage message;
        public int timeout;
        public UploadHandler uploadHandler;
        /// <summary>Null on a 2xx answer; the status line on 4xx and 5xx; the failure's message when it can't connect.</summary>
        public string error { get; private set; }

        public UnityWebRequest(string url, string method) => message = new HttpRequestMessage(new HttpMethod(method), url) { Content = new ByteArrayContent(new byte[0]) };

        public void SetRequestHeader(string name, string value)
        {
            if (!message.Headers.TryAddWithoutValidation(name, value))
                message.Content.Headers.TryAddWithoutValidation(name, value);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (uploadHandler != null)
            {
                var headers = message.Content.Headers.ToList();
                message.Content = new ByteArrayContent(uploadHandler.data);
                foreach (var h in headers) message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            // With a timeout of 0, the request keeps HttpClient's default of 100 seconds here. In
            // Unity, a timeout of 0 means the request never times out.
            if (timeout > 0) client.Timeout = TimeSpan.FromSeconds(timeout);
            return new UnityWebRequestAsyncOperation { task = Send() };
        }

        async Task Send()
        {
            try
            {
                using var response = await client.SendAsync(message);
                if ((int)response.StatusCode >= 400)
                    error = $"HTTP/{response.Version} {(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public void Dispose() => client.Dispose();
    }
}

namespace UnityEngine
{
    /// <summary>Writes the public and [SerializeField] fields of [Serializable] classes, in declaration order.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => Write(obj, new StringBuilder()).ToString();

        static StringBuilder Write(object value, StringBuilder sb)
        {
            switch (value)
            {
                // Every null is written as an empty string here. Unity's JsonUtility does that
                // only for strings; it writes a null array or List as [] and a null [Serializable]
                // class as a default instance.
                case null: return sb.Append("\"\"");
                case string s:
                    sb.Append('"');
                    foreach (char c in s)
                        sb.Append(c == '"' || c == '\\' ? "\\" + c : c < ' ' ? $"\\u{(int)c:x4}" : c.ToString());
                    return sb.Append('"');
                case bool b: return sb.Append(b ? "true" : "false");
                case Enum e: return sb.Append(Convert.ToInt64(e));
                case IFormattable number: return sb.Append(number.ToString(null, CultureInfo.InvariantCulture));
                case IList list:
                    sb.Append('[');
                    int i = 0;
                    foreach (var item in list) Write(item, i++ > 0 ? sb.Append(',') : sb);
                    return sb.Append(']');
            }
            (value as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            sb.Append('{');
            var types = new System.Collections.Generic.List<Type>();
            for (var t = value.GetType(); t != null && t != typeof(object); t = t.BaseType) types.Insert(0, t);
            int n = 0;
            foreach (var f in types.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
                Write(f.GetValue(value), (n++ > 0 ? sb.Append(',') : sb).Append('"').Append(f.Name).Append("\":"));
            return sb.Append('}');
        }
    }
}

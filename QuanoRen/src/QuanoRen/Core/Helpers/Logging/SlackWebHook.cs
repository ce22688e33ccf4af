using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace QuanoRen.Core.Helpers.Logging
{
    /// <summary>
    /// The very basic slack message structure. Includes an emoji, message and attachment arguments.
    /// </summary>
    [Serializable]
    public class SlackMessage
    {
        /// <summary>
        /// JsonUtility uses public field names as JSON keys, so these names must match the Slack
        /// payload keys.
        /// </summary>
        public string text;
        public string icon_emoji;
        public SlackAttachment[] attachments;

        /// <summary>
        /// This constructor takes text then emoji, while the other two take emoji first.
        /// </summary>
        public SlackMessage(string text, string emoji)
        {
            this.text = text;
            this.icon_emoji = emoji;
            // Starts with an empty array rather than null.
            this.attachments = new SlackAttachment[0];
        }

        public SlackMessage(string emoji, string text, string attachmentTitle, string attachmentText, Color attachmentColor, string attachmentImageUrl) {
            this.text = text;
            this.attachments = new SlackAttachment[1];
            this.attachments[0] = new SlackAttachment(attachmentTitle, attachmentText, attachmentColor, attachmentImageUrl);
            this.icon_emoji = emoji;
        }

        public SlackMessage(string emoji, string text, string attachmentTitle, string attachmentText, string attachmentColor, string attachmentImageUrl) {
            this.text = text;
            this.attachments = new SlackAttachment[1];
            this.attachments[0] = new SlackAttachment(attachmentTitle, attachmentText, attachmentColor, attachmentImageUrl);
            this.icon_emoji = emoji;
        }
    }

    /// <summary>
    /// Slack message attachment structure
    /// </summary>
    [Serializable]
    public class SlackAttachment
    {
        public string title;
        public string text;
        public string color;
        public string image_url;

        public SlackAttachment(string title, string text, Color color, string imageUrl)
        {
            this.title = title;
            this.text = text;
            this.color = GetHex(color);
            this.image_url = imageUrl;
        }

        public SlackAttachment(string title, string text, string color, string imageUrl) {
            this.title = title;
            this.text = text;
            this.color = color;
            this.image_url = imageUrl;
        }

        /// <summary>
        /// Channels are expected in 0..1; each is scaled and truncated, so 0.5 gives 127, written
        /// "7F". Alpha is dropped.
        /// </summary>
        private string GetHex(Color color)
        {
            int r = (int)(color.r * 255f);
            int g = (int)(color.g * 255f);
            int b = (int)(color.b * 255f);

            return string.Format("#{0}{1}{2}", r.ToString("X2"), g.ToString("X2"), b.ToString("X2"));
        }
    }

    /// <summary>
    /// Contains functionality to post messages to a Slack channel using webhook.
    /// </summary>
    public static class SlackWebhook
    {

        /// <summary>
        /// Nothing is sent until the coroutine is iterated. The callback receives request.error,
        /// which is null or empty on success, and runs before the request is disposed.
        /// </summary>
        public static IEnumerator IPost(string channelUrl,
            SlackMessage msg,
            Action<string> callback)
        {
            UnityWebRequest request = new UnityWebRequest(channelUrl, "POST");
            request.SetRequestHeader("Content-Type", "application/json");
            // Timeout is in seconds.
            request.timeout = 10;

            var data = JsonUtility.ToJson(msg);
            byte[] json = System.Text.Encoding.UTF8.GetBytes(data);
            request.uploadHandler = new UploadHandlerRaw(json);

            yield return request.SendWebRequest();

            if (!request.error.IsNullOrEmpty())
            {
                Debug.LogWarning("Slack webhook post failed: " + request.error);
            }

            callback?.Invoke(request.error);
            request.Dispose();
        }

        public static IEnumerator IPost(string channelUrl,
            string emoji,
            string text,
            string attachmentTitle,
            string attachmentText,
            Color attachmentColor,
            string attachmentImageUrl,
            Action<string> errorCallback)
        {
            var msg = new SlackMessage(emoji, text, attachmentTitle, attachmentText, attachmentColor, attachmentImageUrl);
            // Returns the inner coroutine unstarted, so the caller still has to run it.
            return IPost(channelUrl, msg, errorCallback);
        }
    }
}

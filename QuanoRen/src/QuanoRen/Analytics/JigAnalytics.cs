using UnityEngine;

namespace QuanoRen.Analytics
{
    /// <summary>
    /// No analytics service runs here, so events are logged.
    /// </summary>
    public static class JigAnalytics
    {
        public static void LogUpdateWillInstall()
        {
            Debug.Log("[Analytics] update_will_install");
        }
    }
}

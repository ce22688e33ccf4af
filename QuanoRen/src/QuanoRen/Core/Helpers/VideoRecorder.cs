using UnityEngine;
using Debug = Debugger;

namespace QuanoRen.Core.Helpers
{
    public class VideoRecorder : MonoBehaviour
    {
        [SerializeField] private float _delayBeforeRecording;
        [SerializeField] private GameObject _recordingWatermark;
        [SerializeField] private GameObject _recordButton;
        
        /// <summary>
        /// Always false in this class.
        /// </summary>
        public bool IsRecording => false;
        
        private bool _recordingStarted = false;

        private void Update()
        {
            // The watermark follows _recordingStarted every frame; _recordingWatermark must be
            // assigned or this throws.
            _recordingWatermark.SetActive(_recordingStarted);
        }

        public void SetRecordButton(GameObject button)
        {
            _recordButton = button;
        }
        
        public void StartRecording()
        {
            if (JigSingleton<ServerManager>.Instance.IsOfflineDemo) return;
        }

        public void StopRecording()
        {
            if (JigSingleton<ServerManager>.Instance.IsOfflineDemo) return;
        }
    }
}

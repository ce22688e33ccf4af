using UnityEngine;

namespace QuanoRen.UIToolkit
{
    public class HintPanel : MonoBehaviour
    {
        public bool IsEnabled { get; private set; } = true;

        /// <summary>
        /// Hides the hint and keeps it from showing until Enable.
        /// </summary>
        public void Disable()
        {
            IsEnabled = false;
            gameObject.SetActive(false);
        }

        public void Enable()
        {
            IsEnabled = true;
        }
    }
}

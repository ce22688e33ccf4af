/*
 * Shows the toast by activating its own GameObject; nothing here hides it.
 */
using UnityEngine;

namespace QuanoRen.UI
{
    public class AutoUpdateToastNotificationController : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}

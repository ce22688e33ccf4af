/*
 * References the AR placement text object and the update toast controller; it has no logic.
 */
using UnityEngine;

namespace QuanoRen.UI
{
    public class MainCanvasController : MonoBehaviour
    {
        public GameObject ARPlacementText;
        public AutoUpdateToastNotificationController AutoUpdateToastNotificationController;
    }
}

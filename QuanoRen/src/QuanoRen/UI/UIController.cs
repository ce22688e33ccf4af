/*
 * Holds a static popup-visible flag shared by every instance, plus a main canvas reference.
 */
using UnityEngine;

namespace QuanoRen.UI
{
    public class UIController : MonoBehaviour
    {
        public static bool IsPopupVisible;
        public MainCanvasController MainCanvasController;
    }
}

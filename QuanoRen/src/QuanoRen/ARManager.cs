/*
 * Holds the two AR placement prompts as editable public fields with defaults.
 */
using UnityEngine;

namespace QuanoRen
{
    public class ARManager : MonoBehaviour
    {
        public string TapToPlaceString = "Tap to place";
        public string FindSurfaceString = "Move your device to find a surface";
    }
}

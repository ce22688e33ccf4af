#if UNITY_MSIX

using UnityEngine;

public class Msix : MonoBehaviour
{
    [SerializeField]
    int _minutesBeforeUpdateCheck = 60;
    [SerializeField]
    int _hoursBeforeShowUpdatePopup = 24;
}
#endif

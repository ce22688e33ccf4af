/*
 * Component with one public offline-demo flag and no logic.
 */
using UnityEngine;

public class ServerManager : MonoBehaviour
{
    public bool IsOfflineDemo;
}

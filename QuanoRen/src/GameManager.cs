/*
 * Scene component with two public fields, a jig-loaded flag and the main camera, and no logic of
 * its own.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public bool IsJigLoaded;
    public Camera MainCamera;
}

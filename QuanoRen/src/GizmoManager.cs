/*
 * Component exposing one public arrow-selected flag; it has no logic.
 */
using UnityEngine;

public class GizmoManager : MonoBehaviour
{
    public bool ArrowSelected;
}

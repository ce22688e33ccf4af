using UnityEngine;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Layer mask of the gizmo handles.
    /// </summary>
    public int GizmoLayer;
    public bool IsUsingGizmo;

    /// <summary>
    /// True when there is no touch and no left-button activity this frame.
    /// </summary>
    public bool NoTouch()
    {
        return Input.touchCount == 0 && !Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonUp(0);
    }
}

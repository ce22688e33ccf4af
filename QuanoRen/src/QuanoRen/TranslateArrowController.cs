using UnityEngine;

namespace QuanoRen
{
    /// <summary>
    /// Arrow of the translate gizmo: moves the gizmo by the drag delta, given in the gizmo's own frame.
    /// </summary>
    public class TranslateArrowController : JigGizmoArrowController
    {
        public override void DoAction(Vector3 value)
        {
            GizmoObject.transform.position += GizmoObject.transform.rotation * value;
        }
    }
}

using Codex.ComputerUseBridge;
using DG.Tweening;
using QuanoRen.UI;
using System.Linq;
using UnityEngine;

namespace QuanoRen
{
    /// <summary>
    /// One arrow handle of a gizmo. Converts pointer drags into per-frame deltas along its axis in
    /// the gizmo's local space and hands them to DoAction.
    /// </summary>
    public class JigGizmoArrowController : MonoBehaviour
    {
        public GameObject GizmoObject;
        public JigGizmo GizmoController;
        private float _minVisibleAngle = 15;
        public float ArrowSensitivity;
        public Plane planeXZ;
        public Plane planeYZ;
        public Plane planeXY;
        public Plane CurrentPlane;
        Vector3 _mouseDown;
        float _distance;
        Vector3 hitPoint;
        private Matrix4x4 rotationMatrix;
        bool _clicked;
        bool _planeSelected;
        // Arrows start shown, so one that starts edge-on fades out on its first frame.
        bool _visible = true;
        [SerializeField] protected Axis _axis;
        public virtual void DoAction(Vector3 value)
        {
        }
        public virtual void DoAction(float value)
        {
        }
        protected virtual void OnEnable()
        {
            ComputerUseNativeMacInputModule.NativePointerDown += OnNativePointerDown;
            ComputerUseNativeMacInputModule.NativePointerDrag += OnNativePointerDrag;
            ComputerUseNativeMacInputModule.NativePointerUp += OnNativePointerUp;
        }
        protected virtual void OnDisable()
        {
            ComputerUseNativeMacInputModule.NativePointerDown -= OnNativePointerDown;
            ComputerUseNativeMacInputModule.NativePointerDrag -= OnNativePointerDrag;
            ComputerUseNativeMacInputModule.NativePointerUp -= OnNativePointerUp;
        }
        protected virtual void Update()
        {
            // Handles that are not Axis.All fade out when the view ray is within 15 degrees of
            // their up axis. That is the edge-on case, where dragging along the arrow is unstable.
            if(!_axis.HasFlag(Axis.All))
            {
                Vector3 objScreenPos = JigSingleton<GameManager>.Instance.MainCamera.WorldToScreenPoint(transform.position);
                Ray ray = JigSingleton<GameManager>.Instance.MainCamera.ScreenPointToRay(objScreenPos);

                var angle = Vector3.Angle(ray.direction, transform.up);
                // The _visible flag makes each fade start only once per state change, not every
                // frame.
                if(angle < _minVisibleAngle || angle > 180 - _minVisibleAngle)
                {
                    if(_visible)
                    {
                        _visible = false;
                        
                        // The collider is turned off only after the fade ends, so an arrow that is
                        // fading out can still be grabbed for 0.3 seconds.
                        gameObject.GetComponent<Renderer>().material.DOFade(0, 0.3f).OnComplete(() => 
                        {
                            gameObject.GetComponent<Collider>().enabled = false;
                        });
                    }
                        
                }
                else
                {
                    if(angle >= _minVisibleAngle && angle <= 180 - _minVisibleAngle)
                    {
                        if(!_visible)
                        {
                            _visible = true;
                            gameObject.GetComponent<Renderer>().material.DOFade(1, 0.3f).OnComplete(() =>
                            {
                                gameObject.GetComponent<Collider>().enabled = true;
                            });
                        }
                    }
                }
            }

            // Multi-touch belongs to the camera orbit, so the gizmo ignores frames with more than
            // one touch.
            if (Input.touchCount > 1)
                return;

            if (UIController.IsPopupVisible)
                return;

            // Once native pointer events have arrived, the event handlers drive the gizmo instead.
            // This avoids handling the same input twice.
            if (ComputerUseNativeMacInputModule.HasReceivedNativePointerEvent)
                return;

            if (JigSingleton<InputManager>.Instance.NoTouch())
            {
                // If input vanishes mid-drag, the drag is released so the orbit camera and the
                // shared flags are restored.
                if (_clicked)
                {
                    StopUsingGizmo();
                }
                return;
            }

            if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended) || Input.GetMouseButtonUp(0))
            {
                // Only the arrow being dragged lets go; the others leave the shared flags alone.
                if (_clicked)
                    StopUsingGizmo();
            }
            else if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
            {
                // Input.mousePosition is used for touch as well. Unity maps the first touch onto
                // it.
                BeginUsingGizmo(Input.mousePosition);
            }

            if (_clicked)
            {
                if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved) || Input.GetMouseButton(0))
                    ContinueUsingGizmo(Input.mousePosition);
            }
        }
        private void OnNativePointerDown(Vector2 pointerPosition)
        {
            if (!UIController.IsPopupVisible)
                BeginUsingGizmo(pointerPosition);
        }
        private void OnNativePointerDrag(Vector2 pointerPosition)
        {
            ContinueUsingGizmo(pointerPosition);
        }
        private void OnNativePointerUp(Vector2 pointerPosition)
        {
            if (_clicked)
                StopUsingGizmo();
        }
        /// <summary>
        /// The drag starts only if the gizmo-layer raycast hits this arrow's own collider and no
        /// other arrow already holds the shared ArrowSelected flag.
        /// </summary>
        private void BeginUsingGizmo(Vector2 pointerPosition)
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(pointerPosition), out RaycastHit hit, 1000, JigSingleton<InputManager>.Instance.GizmoLayer))
            {
                if (hit.collider.gameObject != gameObject)
                    return;
            }
            else
                return;

            if (JigSingleton<GizmoManager>.Instance.ArrowSelected)
                return;

            // The gizmo pose is captured at press time. Later points are measured in this frozen
            // frame, so the gizmo moving during the drag does not feed back into the delta.
            rotationMatrix = Matrix4x4.TRS(GizmoObject.transform.position, GizmoObject.transform.rotation, Vector3.one);
            planeXZ.SetNormalAndPosition(GizmoObject.transform.up, GizmoObject.transform.position);
            planeXY.SetNormalAndPosition(GizmoObject.transform.forward, GizmoObject.transform.position);
            planeYZ.SetNormalAndPosition(GizmoObject.transform.right, GizmoObject.transform.position);
            _mouseDown = GetPointerPosition(pointerPosition);
            _clicked = true;
            JigSingleton<InputManager>.Instance.IsUsingGizmo = true;
            JigSingleton<GizmoManager>.Instance.ArrowSelected = true;

            // Camera orbiting is disabled while dragging so the same pointer motion does not also
            // rotate the view.
            Camera.main.GetComponent<bl_CameraOrbit>().Interact = false;
        }
        private void ContinueUsingGizmo(Vector2 pointerPosition)
        {
            if (!_clicked)
                return;

            var pointerPos = GetPointerPosition(pointerPosition);
            // The delta is measured from the previous frame, not from the press point. _mouseDown
            // is updated even when the frame is skipped, so camera motion does not pile up into
            // one jump.
            var delta = pointerPos - _mouseDown;
            _mouseDown = pointerPos;

            var cameraMoving = Camera.main.GetComponent<bl_CameraOrbit>().CameraIsMoving();
            if (cameraMoving)
                return;

            if (_axis == Axis.X)
            {
                // Each frame's step is clamped to ±2 local units, which limits jumps when the ray
                // nearly grazes the drag plane.
                delta.x = Mathf.Clamp(delta.x, -2f, 2f);
                delta.y = 0f;
                delta.z = 0f;
            }
            else if (_axis == Axis.Y)
            {
                delta.x = 0f;
                delta.y = Mathf.Clamp(delta.y, -2f, 2f);
                delta.z = 0f;
            }
            else if (_axis == Axis.Z)
            {
                delta.x = 0f;
                delta.y = 0f;
                delta.z = Mathf.Clamp(delta.z, -2f, 2f);
            }
            else if (_axis.HasFlag(Axis.All))
            {
                // nothing for all
            }

            // Axis.All passes the unconstrained 3D delta.
            DoAction(delta * GizmoController.Sensitivity);
        }
        private void StopUsingGizmo()
        {
            _clicked = false;
            JigSingleton<InputManager>.Instance.IsUsingGizmo = false;
            // _planeSelected is reset so the next drag picks its drag plane again for the current
            // view.
            _mouseDown = Vector3.zero;
            _planeSelected = false;

            Camera.main.GetComponent<bl_CameraOrbit>().Interact = true;
            JigSingleton<GizmoManager>.Instance.ArrowSelected = false;

            OnStoppedUsingGizmo();
        }
        /// <summary>
        /// Returns where the pointer ray meets the drag plane, in the gizmo's local space.
        /// </summary>
        private Vector3 GetPointerPosition(Vector2 pointerPosition)
        {
            Ray ray = Camera.main.ScreenPointToRay(pointerPosition);
            float distance = 0F;

            // The drag plane is chosen once per drag. Of the two planes containing the arrow's
            // axis, it takes the one the ray meets most head-on. For example, a ray 80 degrees
            // from the XY normal scores 10 and one 20 degrees from the XZ normal scores 70, so XZ
            // wins.
            if (!_planeSelected)
            {
                if (_axis == Axis.X)
                {
                    planeXY.Raycast(ray, out distance);
                    var pointerAngleXY = Mathf.Abs(90.0f - Vector3.Angle(ray.direction, planeXY.normal));

                    planeXZ.Raycast(ray, out distance);
                    var pointerAngleXZ = Mathf.Abs(90.0f - Vector3.Angle(ray.direction, planeXZ.normal));

                    if (pointerAngleXY > pointerAngleXZ)
                    {
                        _planeSelected = planeXY.Raycast(ray, out distance);
                        CurrentPlane = planeXY;
                    }
                    else
                    {
                        _planeSelected = planeXZ.Raycast(ray, out distance);
                        CurrentPlane = planeXZ;
                    }
                }
                else if (_axis == Axis.Y)
                {
                    planeXY.Raycast(ray, out distance);
                    var pointerAngleXY = Mathf.Abs(90.0f - Vector3.Angle(ray.direction, planeXY.normal));

                    planeYZ.Raycast(ray, out distance);
                    var pointerAngleYZ = Mathf.Abs(90.0f - Vector3.Angle(ray.direction, planeYZ.normal));

                    if (pointerAngleXY > pointerAngleYZ)
                    {
                        _planeSelected = planeXY.Raycast(ray, out distance);
                        CurrentPlane = planeXY;
                    }
                    else
                    {
                        _planeSelected = planeYZ.Raycast(ray, out distance);
                        CurrentPlane = planeYZ;
                    }
                }
                else if (_axis == Axis.Z)
                {
                    planeXZ.Raycast(ray, out distance);
                    var pointerAngleXZ = Mathf.Abs(90.0f - Vector3.Angle(ray.direction, planeXZ.normal));

                    planeYZ.Raycast(ray, out distance);
                    var pointerAngleYZ = Mathf.Abs(90.0f - Vector3.Angle(ray.direction, planeYZ.normal));

                    if (pointerAngleXZ > pointerAngleYZ)
                    {
                        _planeSelected = planeXZ.Raycast(ray, out distance);
                        CurrentPlane = planeXZ;
                    }
                    else
                    {
                        _planeSelected = planeYZ.Raycast(ray, out distance);
                        CurrentPlane = planeYZ;
                    }
                }
            }
            else
            {
                // If the ray misses the chosen plane, the distance is left at 0, so the point
                // falls at the ray origin.
                CurrentPlane.Raycast(ray, out distance);
            }


            hitPoint = ray.GetPoint(distance);
            _distance = distance;
            return rotationMatrix.inverse.MultiplyPoint(hitPoint);
        }

        private void DisableCollider()
        {
            gameObject.GetComponent<Collider>().enabled = false;
        }

        private void EnableCollider()
        {
            gameObject.GetComponent<Collider>().enabled = true;
        }

        protected virtual void OnStoppedUsingGizmo()
        { }
    }
}

using UnityEngine;

namespace QuanoRen
{
    public class JigGizmo : MonoBehaviour
    {
        [SerializeField] protected GameObject _xArrow;
        [SerializeField] protected GameObject _yArrow;
        [SerializeField] protected GameObject _zArrow;
        public float Sensitivity = 1f;

        /// <summary>
        /// Gives each arrow that thickness across and that length along its up axis.
        /// </summary>
        public void SetSize(float thickness, float length)
        {
            foreach (var arrow in new[] { _xArrow, _yArrow, _zArrow })
            {
                arrow.transform.localScale = new Vector3(thickness, length, thickness);
            }
        }
    }
}

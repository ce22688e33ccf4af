using DG.Tweening;
using UnityEngine;

namespace QuanoRen
{
    /// <summary>
    /// Scale gizmo whose centre cube is sized relative to the arrows.
    /// </summary>
    public class ScaleGizmoController : JigGizmo
    {
        public GameObject Cube;

        public void SetSize(float thickness, float length)
        {
            // Arrows are 10% thinner here than in the base gizmo. The cube is then 1.8 times the
            // resulting arrow X scale. For example, an arrow scale of 0.5 gives a cube of 0.9.
            base.SetSize(thickness * 0.9f, length);
            var scaleValue = _xArrow.transform.localScale.x;
            Vector3 scaleVector = new Vector3(scaleValue, scaleValue, scaleValue);
            Cube.transform.localScale = scaleVector * 1.8f;
        }        
    }
}

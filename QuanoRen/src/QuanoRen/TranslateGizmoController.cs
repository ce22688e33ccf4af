using DG.Tweening;
using UnityEngine;

namespace QuanoRen
{
    /// <summary>
    /// Exposes the three arrow handles so other code can read them.
    /// </summary>
    public class TranslateGizmoController : JigGizmo
    {
        public GameObject XArrow => _xArrow;
        public GameObject YArrow => _yArrow;
        public GameObject ZArrow => _zArrow;
    }
}

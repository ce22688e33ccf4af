using UnityEngine;

namespace QuanoRen
{
    public class SoundToggleController : JigToggleButton
    {
        public override void Awake()
        {
            base.Awake();
        }
        void Start()
        {
        }
        void Update()
        {
        }
        public override void OnButtonClicked()
        {            
            // The sound manager gets the new state, which is the inverse of IsOn, before the base
            // click handler flips it.
            JigSingleton<SoundManager>.Instance.ToggleSound(!IsOn);
            base.OnButtonClicked();
        }
    }
}

/*
 * Flips IsOn on each click of a Button that must sit on the same GameObject; subclasses can
 * override Awake or OnButtonClicked to add behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuanoRen
{
    public class JigToggleButton : MonoBehaviour
    {
        public bool IsOn;

        public virtual void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnButtonClicked);
        }

        public virtual void OnButtonClicked()
        {
            IsOn = !IsOn;
        }
    }
}

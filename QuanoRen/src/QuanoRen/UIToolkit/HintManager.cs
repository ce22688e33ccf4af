using System.Linq;
using UnityEngine;

namespace QuanoRen.UIToolkit
{
    public class HintManager : MonoBehaviour
    {
        public HintPanel[] Hints;

        /// <summary>
        /// The hint panel of that name, or null when there is none.
        /// </summary>
        public HintPanel GetHintController(string hintName)
        {
            return Hints.FirstOrDefault(hint => hint.name == hintName);
        }
    }
}

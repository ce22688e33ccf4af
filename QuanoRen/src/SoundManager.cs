/*
 * Mutes or unmutes all audio by setting the global listener volume to 0 or 1.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public void ToggleSound(bool on)
    {
        AudioListener.volume = on ? 1f : 0f;
    }
}

using TMPro;
using DG.Tweening;
using UnityEngine;
using QuanoRen.UI;

public class PlaneMarkerController : MonoBehaviour
{
    public AudioSource AudioSource; 
    public Color ActiveColour;
    public Color InactiveColour;
    public GameObject PlaneMarkerOutline;
    public GameObject PlaneMarkerPulse;
    public bool IsOn;

    Transform _cameraTransform;

    void Awake()
    {
        _cameraTransform = Camera.main.transform;
    }
    
    /// <summary>
    /// markerVisible is ignored; the marker is always turned on and the sound always plays.
    /// </summary>
    public void SetMarkerOn(bool markerVisible = true)
    {
        PlaneMarkerPulse.SetActive(true);
        AudioSource.Play();
        PlaneMarkerOutline.GetComponent<Renderer>().material.color = ActiveColour;
        // Switches the AR prompt from the find-surface text to the tap-to-place text.
        JigSingleton<UIController>.Instance.MainCanvasController.ARPlacementText.GetComponentInChildren<TMP_Text>(true).text = JigSingleton<QuanoRen.ARManager>.Instance.TapToPlaceString;
        IsOn = true;
    }

    public void SetMarkerOff()
    {
        PlaneMarkerPulse.SetActive(false);
        PlaneMarkerOutline.GetComponent<Renderer>().material.color = InactiveColour;
        // UIController may already be gone during teardown, since OnDisable also calls this.
        if (JigSingleton<UIController>.Instance != null)
        {
            JigSingleton<UIController>.Instance.MainCanvasController.ARPlacementText.GetComponentInChildren<TMP_Text>(true).text = JigSingleton<QuanoRen.ARManager>.Instance.FindSurfaceString;
        }
        IsOn = false;
    }

    public void MoveToOffPosition()
    {

        // Parks the marker 2 units in front of the camera when no plane is hit.
        transform.DOMove(_cameraTransform.position + _cameraTransform.forward * 2, 0.3f);

        Vector3 headRotation = _cameraTransform.rotation.eulerAngles;
        // Tilting camera pitch by -89 degrees lays the marker nearly flat to face the view; roll
        // is dropped.
        Vector3 targetRotation = new Vector3(headRotation.x - 89, headRotation.y, 0);
        transform.DORotate(targetRotation, 0.3f, RotateMode.Fast);
    }

    /// <summary>
    /// Resets colour, pulse and prompt text so a re-enabled marker starts in the off state.
    /// </summary>
    private void OnDisable()
    {
        SetMarkerOff();
    }
}

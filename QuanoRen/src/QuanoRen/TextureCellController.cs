using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QuanoRen
{
    /// <summary>
    /// One texture slot row, with a type label, a preview, a file name and upload and remove
    /// buttons.
    /// </summary>
    public class TextureCellController : MonoBehaviour
    {        
        [SerializeField] private Button _uploadButton;
        [SerializeField] private TextMeshProUGUI _typeLabel;
        [SerializeField] private RawImage _image;
        [SerializeField] private TextMeshProUGUI _fileNameLabel;
        [SerializeField] private Button _removeButton;
        [SerializeField] private GameObject _addIcon;

        public RawImage Image => _image;
        public TextMeshProUGUI FileNameLabel => _fileNameLabel;
        public Button RemoveButton => _removeButton;
        public GameObject AddIcon => _addIcon;

        /// <summary>
        /// SameTexture is only stored here. Other code sets and reads it.
        /// </summary>
        public bool SameTexture { get; set; }
        public string TextureType { get; private set; }
        /// <summary>
        /// Sets the slot's texture type and its label. The label shows displayName when one is
        /// given and falls back to the raw type when it is null or empty.
        /// </summary>
        public void SetForType(string textureType, UnityEngine.Events.UnityAction onUploadButtonClicked, UnityEngine.Events.UnityAction onRemoveButtonClicked, string displayName = null)
        {
            TextureType = textureType;
            if (!displayName.IsNullOrEmpty())
            {
                _typeLabel.text = displayName;
            }
            else
            {
                _typeLabel.text = textureType;
            }
            // Listeners are added, not replaced. Calling this again on the same cell makes each
            // button fire both the old and the new callbacks.
            _uploadButton.onClick.AddListener(onUploadButtonClicked);
            RemoveButton.onClick.AddListener(onRemoveButtonClicked);
        }
    }
}

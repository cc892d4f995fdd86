using UnityEngine;
using UnityEngine.UI;
using Lanretor.Util;

[RequireComponent(typeof(Image))]
public class ImageHighlighter : BaseBehaviour
{
    public Material highlightMaterial;

    private Image _image;
    private Material _startingMaterial;
    private bool _isHighlighted;
    public bool IsHighlighted { get { return _isHighlighted; } }

    /// <summary>
    /// Calling this twice has no extra effect. If highlightMaterial is null, the image is still
    /// marked highlighted but keeps its material.
    /// </summary>
    public void EnableHighlights()
    {
        if(_isHighlighted)
        {
            return;
        }
        _isHighlighted = true;
        if(highlightMaterial != null)
        {
            _image.material = highlightMaterial;
        }
    }

    public void DisableHighlights()
    {
        if(!_isHighlighted)
        {
            return;
        }
        _isHighlighted = false;
        _image.material = _startingMaterial;
    }

    void Awake()
    {
        _image = GetComponent<Image>();
        // The material is captured in Awake so DisableHighlights can restore whatever the Image
        // started with.
        _startingMaterial = _image.material;
    }
}

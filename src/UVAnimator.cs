using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This object scrolls the UVS of objects to get a video effect
/// </summary>
public class UVAnimator : MonoBehaviour {
    /// <summary>
    /// These options determine if the UV animation starts at the end or at the beginning.
    /// Greater, means the max end of the UV scrolling
    /// Less, means that the min end of the UV scrolling
    /// None, means it doesn't have any bounds.
    /// </summary>
    enum ClampMode {
        /// <summary>
        /// None leaves the axis unbounded; Greater wraps when the value rises above range, Less
        /// when it falls below.
        /// </summary>
        None,
        Greater,
        Less
    }

    // List of materials to scroll
    [SerializeField] private Material[] materials;
    // Direction to scroll the material.
    [SerializeField] private Vector2 direction;
    // Range is the max and min ends of the scrolling.
    // Not used if the clamp mode is set to none.
    [SerializeField] private Vector2 range;
    [SerializeField] private ClampMode clampX;
    [SerializeField] private ClampMode clampY;
    // The current UV displacement of the texture.
    private Vector2 currentValue;
	
    /// <summary>
    /// Everytime the script is uses, it resets the materials.
    /// </summary>
	void OnEnable () {
        // Offsets are written to shared material assets, so they are reset on enable, disable and
        // destroy to avoid leaving a scrolled texture behind.
        ResetMaterials();
	}
	
    /// <summary>
    /// Everytime the script becomes disabled, it resets materials.
    /// </summary>
	void OnDisable () {
        ResetMaterials();
	}

    /// <summary>
    /// Everytime the gameobject is destroyed, it resets the materials.
    /// </summary>
    void OnDestroy()
    {
        ResetMaterials();
    }

    //This method actually resetsthe materials.
    private void ResetMaterials()
    {
        // Sets the current value to zero.
        currentValue = Vector2.zero;
        // For each material..
        foreach(Material mat in materials)
        {
            // The previous offset is read but not used.
            Vector2 prevOffset = mat.GetTextureOffset("_MainTex");
            // Resets the offset to zero.
            mat.SetTextureOffset("_MainTex", currentValue);
        }
    }

    //At the beginning, it resets the materials.
    void Start ()
    {
        ResetMaterials();
    }

    /// <summary>
    /// Given the values, this method returns that new clamps values.
    /// </summary>
    /// <param name="value">
    /// Given UV displacement value.
    /// </param>
    /// <returns>
    /// Clamped UV displacement value.
    /// </returns>
    private Vector2 ClampValue(Vector2 value)
    {
        // Wrapping subtracts range once per frame: with range.x 1 and value 1.2 the result is 0.2.
        if(clampX != ClampMode.None)
        {
            // If its greater then
            // Makes sure the value is not higher then the range.
            // if it is higher it subtracts the range.
            if(clampX == ClampMode.Greater)
            {
                if(value.x > range.x)
                {
                    value.x -= range.x;
                }
            }
            else if(clampX == ClampMode.Less) // If its lesser then
            {
                // Makes sure the value is not lesser then the range.
                // If it is lesser it subtracts the range.
                if (value.x < range.x)
                {
                    // For Less, range is expected to be negative so subtracting it moves the value
                    // back up; a positive range moves it further down.
                    value.x -= range.x;
                }
            }
        }
        if(clampY != ClampMode.None)
        {
            // If its greater then
            // Makes sure the value is not higher then the range.
            // if it is higher it subtracts the range.
            if (clampY == ClampMode.Greater)
            {
                if (value.y > range.y)
                {
                    value.y -= range.y;
                }
            }
            else if(clampY == ClampMode.Less) // If its lesser then
            {
                // Makes sure the value is not lesser then the range.
                // If it is lesser it subtracts the range.
                if (value.y < range.y)
                {
                    value.y -= range.y;
                }
            }
        }
        return value;
    }

    void Update () {
        // Updates the current value by multiplying the direction and deltaTime.
        // Deltatime is used to properly scroll, based on the time.
        currentValue += direction * Time.deltaTime;
        // Makes sure the value is clamped.
        currentValue = ClampValue(currentValue);
        // For each material..
        foreach (Material mat in materials)
        {
            // Every listed material gets the same offset; a material shared with other objects
            // scrolls on them too.
            Vector2 prevOffset = mat.GetTextureOffset("_MainTex");
            // Assigns the new texture offset.
            mat.SetTextureOffset("_MainTex", currentValue);
        }
    }
}

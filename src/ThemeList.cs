/*
 * Asset that maps a level number to visual theme data and to a collect button sprite, by indexing
 * directly into two arrays.
 */
using System;
using Lanretor.Util;
using UnityEngine;

[CreateAssetMenu(fileName = "Theme List", menuName = "Lanretor/UI/Theme List")]
public class ThemeList : ScriptableJSONObject
{
    public ThemeData[] themeList;
    public Sprite[] collectButtonSpriteList;

    public ThemeData GetThemeForLevel(int level)
    {
        // Level is a zero-based index with no bounds check: level 0 gives the first theme, and a
        // level at or beyond the array length throws IndexOutOfRangeException.
        return themeList[level];
    }

    public Sprite GetCollectButtonSpriteForLevel(int level)
    {
        return collectButtonSpriteList[level];
    }
}

/// <summary>
/// Colours and sprites for one theme, stored inline in the list asset.
/// </summary>
[Serializable]
public class ThemeData
{
    public Sprite backgroundSprite;
    public Sprite bannerSprite;
    public Color characterNameColor;
    public Color characterNameStrokeColor;
    public Sprite landingSprite;
    public Sprite photoBgSprite;
    public Color pictureCaptionColor;
    public Color emotesCountColor;
    public Color commentBackgroundColor;
    public Color commentNameColor;
    public Color commentMessageColor;
}

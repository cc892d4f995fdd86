/*
 * Serializable editor data describing prefabs and skin imports, with Copy methods for duplicating
 * entries. PrefabCreatorData owns a BoxColliderData and a list of PrefabItemData, each holding
 * TransformData plus mesh and material fields. SkinImportData holds lists of object and texture
 * import targets. Each Copy creates new instances of the nested data classes, but assigns mesh and
 * material fields directly rather than copying them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class PrefabCreatorData
{
    public string key;
    public string animationKey;
    public bool hasAnimation;
    public bool shouldFloat;

    public bool isExpanded;

    public bool splashOnly;

    public BoxColliderData boxColliderData;

    public List<PrefabItemData> prefabItems;

    public PrefabCreatorData()
    {
        // A new instance starts with one default PrefabItemData entry.
        prefabItems = new List<PrefabItemData>()
        {
            new PrefabItemData()
        };
    }

    public PrefabCreatorData Copy()
    {
        PrefabCreatorData newData = new PrefabCreatorData();
        newData.animationKey = animationKey;
        newData.hasAnimation = hasAnimation;
        newData.shouldFloat = shouldFloat;
        newData.isExpanded = isExpanded;
        newData.key = key;
        newData.splashOnly = splashOnly;
        newData.boxColliderData = boxColliderData.Copy();
        // Replaces the constructor's default item with a fresh list, so the copy holds exactly one
        // copy per source item.
        newData.prefabItems = new List<PrefabItemData>();

        foreach (PrefabItemData itemData in prefabItems)
        {
            newData.prefabItems.Add(itemData.Copy());
        }

        return newData;
    }
}

[System.Serializable]
public class PrefabItemData
{
    public TransformData transformData;

    public GameObject mesh;
    public MatsInfo meshMats;
    public MatsInfo meshMats2;

    public bool secondMaterial;

    public bool transformIsExpanded;

    public PrefabItemData()
    {

    }

    public PrefabItemData Copy()
    {
        // transformData gets its own copy, and mesh and material fields are assigned as-is;
        // transformIsExpanded is not carried over, so it takes its default false.
        return new PrefabItemData()
        {
            transformData = transformData.Copy(),
            mesh = mesh,
            meshMats = meshMats,
            meshMats2 = meshMats2,
            secondMaterial = secondMaterial
        };
    }
}

[System.Serializable]
public class SkinImportData
{
    public bool isExpanded;
    public string skinKey;
    public string productID;

    public Characters.CharacterRarity rarity = Characters.CharacterRarity.Common;

    public List<ObjectImportTarget> objImports;
    public List<TextureImportTarget> texImports;

    public SkinImportData()
    {
        objImports = new List<ObjectImportTarget>();
        texImports = new List<TextureImportTarget>();
    }

    public SkinImportData Copy()
    {
        // Copies skinKey, isExpanded and both import lists; productID and rarity are not copied,
        // so the copy has a null productID and the default Common rarity.
        SkinImportData newData = new SkinImportData();
        newData.isExpanded = isExpanded;
        newData.skinKey = skinKey;

        foreach (ObjectImportTarget objImport in objImports)
        {
            newData.objImports.Add(objImport.Copy());
        }

        foreach (TextureImportTarget texTarg in texImports)
        {
            newData.texImports.Add(texTarg.Copy());
        }

        return newData;
    }
}

[System.Serializable]
public class ObjectImportTarget
{
    public Characters.AccessoryLocation accLocation;
    public string objectName;

    public bool isExpanded;

    public bool useIngame = true;
    public bool useShop = true;

    public ObjectImportTarget()
    {
        
    }

    public ObjectImportTarget Copy()
    {
        // Only the location and object name are copied; isExpanded becomes false, and useIngame
        // and useShop revert to their true defaults.
        return new ObjectImportTarget()
        {
            accLocation = accLocation,
            objectName = objectName
        };
    }
}

[System.Serializable]
public class TextureImportTarget
{
    public Characters.TextureLocation texLocation;
    public MatsInfo textureMaterial;
    public int index;
    
    public TextureImportTarget()
    {

    }

    public TextureImportTarget Copy()
    {
        // Copies all three fields; textureMaterial is assigned directly.
        return new TextureImportTarget()
        {
            texLocation = texLocation,
            textureMaterial = textureMaterial,
            index = index
        };
    }
}

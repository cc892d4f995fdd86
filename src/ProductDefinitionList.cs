/*
 * Editor-created asset that holds an array of UnityProductDefinition entries, which
 * GetProductDefinitionList returns as is.
 */
using Lanretor.Monetization;
using Lanretor.Util;
using UnityEngine;

[CreateAssetMenu(fileName = "Product Definition List", menuName = "Lanretor/UI/Product Definition List")]
public class ProductDefinitionList : ScriptableJSONObject
{
    public UnityProductDefinition[] productList;

    public UnityProductDefinition[] GetProductDefinitionList()
    {
        return productList;
    }
}

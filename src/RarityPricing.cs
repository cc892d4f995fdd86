/*
 * A serialized rarity-to-price entry: Price turns the stored number into display text, and
 * GetValue returns it unchanged.
 */
using Characters;
using UnityEngine;

[System.Serializable]
public class RarityPricing
{
    [SerializeField]
    private CharacterRarity rarity;
    [SerializeField]
    private float price;
    [SerializeField]
    private string key;

    public CharacterRarity Rarity => rarity;
    public string Key => key;

    public float GetValue()
    {
        return price;
    }

    public string Price
    {
        get
        {
            // Exactly zero shows "FREE"; any other value uses the current culture's currency
            // format, for example 4.99 under en-US.
            if(price == 0)
            {
                return "FREE";
            }

            return price.ToString("C");
        }
    }
}

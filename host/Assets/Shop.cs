using System.Collections.Generic;
using System.Linq;
using Lanretor.Monetization;
using Lanretor.UI;
using UnityEngine.Purchasing;

namespace NorriZo.Host
{
    public static partial class Assets
    {
        /// <summary>
        /// The store: coin packs, the promo bundles, the piggy bank and the coin doubler; a product per character
        /// skin and the bundles (a trial character with its "bundle" skin); and the product catalogue.
        /// </summary>
        static void Shop()
        {
            // Coins() parses the cost from the price string after its first character. "$4.99"
            // gives 4.99, and a string without a one-character prefix throws.
            InAppData[] coins =
            {
                Coins("shop.coins.small", "com.norrizo.coins.small", "$0.99", 5000),
                Coins("shop.coins.medium", "com.norrizo.coins.medium", "$4.99", 30000),
                Coins("shop.coins.large", "com.norrizo.coins.large", "$9.99", 75000),
            };
            // The promo bundles: what each gives comes from the promo title data (Promos).
            InAppData[] promos =
            {
                Coins("shop.promo.bundle", "com.norrizo.promo.bundle", "$2.99", 20000),
                Coins("shop.promo.gachapons", "com.norrizo.promo.gachapons", "$3.99", 0),
            };
            // The piggy bank gives no coins directly (quantity 0). The doubler's quantity is 1.
            InAppData piggy = Coins("shop.piggybank", "com.norrizo.piggybank", "$1.99", 0);
            InAppData doubler = Coins("shop.doubler", "com.norrizo.doubler", "$2.99", 1);
            Add(Build.Asset<InAppList>("inAppList", coins, "promoBundleInAppList", promos, "piggyBankInApp", piggy, "coinMultInApp", doubler));

            List<CharacterInAppData> skins = new List<CharacterInAppData>();
            List<CharacterBundleData> bundles = new List<CharacterBundleData>();
            List<UnityProductDefinition> products = new List<UnityProductDefinition>();
            foreach (var c in CharacterKeys)
            {
                foreach (string skin in SkinKeys)
                {
                    // This is the same ID scheme as Characters(): "com.norrizo.otter" for the
                    // default skin, "com.norrizo.otter.river" for the others.
                    string product = "com.norrizo." + c.key + (skin == "default" ? "" : "." + skin);
                    // Every skin costs $1.99, whatever its rarity.
                    skins.Add(new CharacterInAppData
                    {
                        characterSkin = new CharacterSkinItem(c.key, skin), name = "characters." + c.key + "." + skin + ".title",
                        productID = product, priceString = "$1.99", quantity = 1, cost = 1.99f,
                    });
                    products.Add(new UnityProductDefinition { id = product, type = ProductType.NonConsumable });
                }
                // The "bundle" skin key is not in SkinKeys. It only names the bundle, which grants
                // the default and gold skins.
                string bundle = "com.norrizo." + c.key + ".bundle";
                skins.Add(new CharacterInAppData
                {
                    characterSkin = new CharacterSkinItem(c.key, "bundle"), name = "characters." + c.key + ".bundle.title",
                    productID = bundle, priceString = "$2.99", quantity = 1, cost = 2.99f,
                });
                bundles.Add(new CharacterBundleData { baseSkin = new CharacterSkinItem(c.key, "bundle"), bundleSkins = Build.List(new CharacterSkinItem(c.key, "default"), new CharacterSkinItem(c.key, "gold")) });
                products.Add(new UnityProductDefinition { id = bundle, type = ProductType.NonConsumable });
            }
            Add(Build.Asset<CharacterInappList>("characterList", skins.ToArray(), "characterBundles", bundles.ToArray()));

            // Coin packs, promos and the piggy bank can be bought again. Skins, bundles and the
            // doubler are non-consumable.
            foreach (InAppData item in coins)
            {
                products.Add(new UnityProductDefinition { id = item.productID, type = ProductType.Consumable });
            }
            foreach (InAppData item in promos)
            {
                products.Add(new UnityProductDefinition { id = item.productID, type = ProductType.Consumable });
            }
            products.Add(new UnityProductDefinition { id = piggy.productID, type = ProductType.Consumable });
            products.Add(new UnityProductDefinition { id = doubler.productID, type = ProductType.NonConsumable });
            Add(Build.Asset<ProductDefinitionList>("productList", products.ToArray()));

            // The store's prices, as the store console lists them.
            StandardPurchasingModule.ProductPrices.Clear();
            // Prices are keyed by product ID. The cast keeps 1.99f as 1.99, since float-to-decimal
            // conversion rounds to 7 significant digits.
            foreach (InAppData item in coins.Concat(promos).Concat(new[] { piggy, doubler }))
            {
                StandardPurchasingModule.ProductPrices[item.productID] = (decimal)item.cost;
            }
            foreach (CharacterInAppData item in skins)
            {
                StandardPurchasingModule.ProductPrices[item.productID] = (decimal)item.cost;
            }
        }

        static InAppData Coins(string name, string product, string price, int quantity)
        {
            // The parse uses the invariant culture so "." is always the decimal point.
            return new InAppData { name = name, productID = product, priceString = price, quantity = quantity, cost = float.Parse(price.Substring(1), System.Globalization.CultureInfo.InvariantCulture) };
        }
    }
}

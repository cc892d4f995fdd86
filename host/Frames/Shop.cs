namespace NorriZo.Host
{
    public static partial class Frames
    {
        /// <summary>The shop: coin packs (one InAppItem a pack), the piggy bank, the coin doubler and the promo.</summary>
        static void Shop()
        {
            InAppFrame inapp = Animated<InAppFrame>("inapp");
            Back(inapp);
            Build.Set(inapp, "inAppItem", Item<InAppItem>("InAppItem"));
            Wire(inapp.coinMultiplierButton.gameObject, inapp, "DidPressCoinMultiplier");
            Wire(inapp.promoButton.gameObject, inapp, "DidPressBuyBundleButton");
            Build.Button(inapp.transform, "PiggyBankButton", inapp, "DidPressPiggyBank");
        }
    }
}

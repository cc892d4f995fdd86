using Lanretor.UI;
using UnityEngine;

namespace NorriZo.Host
{
    public static partial class Frames
    {
        /// <summary>
        /// The shop (one InAppItem a coin pack, its BuyButton; the piggy bank, the coin doubler and the promo), the
        /// piggy bank (its animator breaks the jar: the coins pop out, then the frame closes), the bundle and trial
        /// offers, and the modals: purchase failed, basic (confirm or close) and two-button (yes or no). The
        /// modals' buttons are named apart from the back button of the frame below.
        /// </summary>
        static void Shop()
        {
            InAppFrame inapp = Animated<InAppFrame>("inapp");
            Back(inapp);
            GameObject row = Item<InAppItem>("InAppItem");
            Build.Button(row.transform, "BuyButton", row.GetComponent<InAppItem>(), "DidPressBuyButton");
            Build.Set(inapp, "inAppItem", row);
            Wire(inapp.coinMultiplierButton.gameObject, inapp, "DidPressCoinMultiplier");
            Wire(inapp.promoButton.gameObject, inapp, "DidPressBuyBundleButton");
            foreach (Component part in new Component[] { inapp.promoButtonBannerTitle, inapp.promoButtonXValueText, inapp.promoButtonDescriptionText, inapp.promoButtonImage, inapp.promoButtonCostText, inapp.promoButtonOfferEndsText })
            {
                part.transform.SetParent(inapp.promoButton.transform, false);
            }
            Build.Button(inapp.transform, "PiggyBankButton", inapp, "DidPressPiggyBank");
            Build.Get<CoinDoublerButtonFX>(inapp, "coinDoublerFX").gameObject.AddComponent<Animator>();

            PiggyBankFrame piggy = Animated<PiggyBankFrame>("piggybank");
            Animator jar = piggy.GetComponent<Animator>();
            jar.AddEvent("Break", 1f, "PlayPiggyPopParticles");
            jar.AddEvent("Break", 2f, "DidFinishParticles");
            piggy.animator = jar;
            Wire(piggy.buyButton.gameObject, piggy, "DidPressBuy");
            Build.Button(piggy.transform, "CloseButton", piggy, "DidPressBack");

            CharacterBundleFrame bundle = Frame<CharacterBundleFrame>("characterbundle");
            Back(bundle);
            bundle.singleObject = BundleCard("BundleSingle");
            bundle.bundleObject = BundleCard("BundleOffer");

            TrialFrame trial = Frame<TrialFrame>("trialcharacter");
            Build.Button(trial.transform, "StartTrialButton", trial, "DidStartTrial");
            Build.Button(trial.transform, "DeclineButton", trial, "DidPressClose");
            Build.Button(trial.transform, "InfoButton", trial, "ShowCharacterInfo");

            PurchaseFailedFrame failed = Frame<PurchaseFailedFrame>("purchasefailed");
            Build.Button(failed.transform, "OkButton", failed, "DidPressBack");

            BasicModalFrame basic = Frame<BasicModalFrame>("basicmodal");
            basic.buttonText.transform.SetParent(Build.Button(basic.transform, "ConfirmButton", basic, "DidPressConfirm").transform, false);
            Build.Button(basic.transform, "CloseButton", basic, "DidPressBack");

            TwoButtonModalFrame two = Frame<TwoButtonModalFrame>("twomodal");
            two.okButtonText.transform.SetParent(Build.Button(two.transform, "YesButton", two, "DidConfirm").transform, false);
            two.cancelButtonText.transform.SetParent(Build.Button(two.transform, "NoButton", two, "DidCancel").transform, false);
        }

        /// <summary>A card of the bundle offer: the card is the button (the frame adds its click).</summary>
        static GameObject BundleCard(string name)
        {
            GameObject card = Item<CharacterBundleFrameItem>(name);
            card.AddComponent<CalvoniaButton>().buttonKey = name;
            return card;
        }
    }
}

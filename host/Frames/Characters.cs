using EnhancedUI.EnhancedScroller;
using Lanretor.Recycler;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NorriZo.Host
{
    public static partial class Frames
    {
        /// <summary>
        /// Characters: the character select carousel and the skin carousel (scrollers of CharacterSelectItem and
        /// AccessorySelectItem cells, dragged through their ScrollRect), the stats popup (with the star rows of
        /// the "characterstatitem" pool), the gachapon machine and the reward notice that opens queued gachapons.
        /// </summary>
        static void Characters()
        {
            CharacterSelectFrame select = Animated<CharacterSelectFrame>("characterselect");
            Carousel(select, Item<CharacterSelectItem>("CharacterSelectItem"));
            Wire(Build.Get<Button>(select, "backButton").gameObject, select, "DidPressBack");
            Build.Get<Text>(select, "accessoryNewCount").transform.SetParent(Build.Get<GameObject>(select, "accessoryNewBadge").transform, false);
            Wire(select.playButton, select, "DidPressPlay");
            Wire(select.buyButton, select, "BuyCharacter");
            Build.Button(select.transform, "InfoButton", select, "ShowCharacterInfo");
            Build.Button(select.transform, "CustomizeButton", select, "DidPressCustomize");
            Build.Button(select.transform, "RivrButton", select, "DidPressRivr");
            select.gachaButtonHighlighter = Highlighter(Build.Button(select.transform, "GachaponButton", select, "DidPressGachapon"), select, "gachaButtonHighlighter");

            AccessorySelectFrame accessories = Frame<AccessorySelectFrame>("accessoryselect");
            Carousel(accessories, Item<AccessorySelectItem>("AccessorySelectItem"));
            Back(accessories);
            // The equip button is the play button's: it equips the centred skin, if the character is owned.
            Button equip = Wire(accessories.playButton, accessories, "DidPressPlay");
            Object.DestroyImmediate(Build.Get<Button>(accessories, "_equipButton").gameObject);
            Build.Set(accessories, "_equipButton", equip);
            Wire(accessories.buyButton, accessories, "BuyCharacter");
            Build.Button(accessories.transform, "GachaponButton", accessories, "DidPressGachapon");

            CharacterStatsFrame stats = Frame<CharacterStatsFrame>("characterstats");
            Build.Button(stats.transform, "CloseButton", stats, "HideStatsFrame");
            StatRow();

            Gachapon();

            ScalingFrame reward = Frame<ScalingFrame>("gachaponreward");
            Build.Text(reward.transform, "titleText", "Gachapons to open!");
            Button open = Build.Button(reward.transform, "OpenButton", reward, "DidPressBack");
            open.onClick.AddPersistentListener(manager, "ShowGachaponOpenRewardFrame");
        }

        /// <summary>A carousel frame: its cells, the padding cell, the scroller's ScrollRect, snapping on.</summary>
        static void Carousel<T>(RMScrollableFrame<T> frame, GameObject item) where T : Object
        {
            frame.itemPrefab = item;
            frame.emptyPrefab = Item<EnhancedScrollerCellView>("EmptyCell");
            RMEnhancedScroller scroller = Build.Get<RMEnhancedScroller>(frame, "scroller");
            scroller.gameObject.AddComponent<ScrollRect>();
            scroller.snapping = true;
            frame.nameText.gameObject.AddComponent<Outline>();
        }

        /// <summary>The highlighter of a button's image, in place of the part that Fill made for the field.</summary>
        static ImageHighlighter Highlighter(Button button, Component frame, string field)
        {
            Object.DestroyImmediate(Build.Get<ImageHighlighter>(frame, field).gameObject);
            return button.gameObject.AddComponent<ImageHighlighter>();
        }

        /// <summary>The stat row of the pool: a title and five stars under its stars root.</summary>
        static void StatRow()
        {
            CharacterStatItem row = Assets.Get<RecyclableList>().RecyclableAssetForKey("characterstatitem").prefab.GetComponent<CharacterStatItem>();
            Transform root = Build.Get<GameObject>(row, "starsRoot").transform;
            CharacterStatStar[] stars = new CharacterStatStar[5];
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i] = Build.Child<CharacterStatStar>(root, "Star" + (i + 1));
            }
            Build.Set(row, "stars", stars);
        }

        /// <summary>
        /// The gachapon. The machine (with Charlie, who runs it) plays on "Play": a shake, the drum roll, then it
        /// waits for the tap that opens the ball; the ball plays on "Play": the end of the machine's part, then
        /// the end of the animation. Charlie's and the ball's clips reach the frame through their TriggerEvents.
        /// Leaving a result puts the machine back and hides the result glow.
        /// </summary>
        static void Gachapon()
        {
            GachaponFrame gachapon = Animated<GachaponFrame>("gachapon");
            Wire(gachapon.backButton, gachapon, "CallFsmBackPressed");
            Wire(gachapon.buyButton, gachapon, "DidPressBuy");
            Wire(gachapon.awesomeButton, gachapon, "DidPressAwesomeButton");
            gachapon.buyButton.AddComponent<Image>();
            gachapon.gachaButtonHighlighter = Highlighter(gachapon.buyButton.GetComponent<Button>(), gachapon, "gachaButtonHighlighter");

            GameObject machine = gachapon.gachaMachineAnim;
            Object.DestroyImmediate(Build.Get<AnimatorTrigger>(gachapon, "gachaMachine").gameObject);
            Object.DestroyImmediate(gachapon.charlieGatcha.gameObject);
            Build.Set(gachapon, "gachaMachine", machine.AddComponent<AnimatorTrigger>());
            gachapon.charlieGatcha = machine.AddComponent<TriggerEvents>();
            Animator machineAnimator = machine.GetComponent<Animator>();
            machineAnimator.AddEvent("Play", 0.3f, "EventB");
            machineAnimator.AddEvent("Play", 0.6f, "EventC");
            machineAnimator.AddEvent("Play", 1f, "EventD");

            AnimatorTrigger ball = Build.Get<AnimatorTrigger>(gachapon, "openGachaBall");
            TriggerEvents ballEvents = ball.gameObject.AddComponent<TriggerEvents>();
            Animator ballAnimator = ball.GetComponent<Animator>();
            ballAnimator.AddEvent("Play", 0.5f, "EventA");
            ballAnimator.AddEvent("Play", 1f, "EventB");

            Events(gachapon.charlieGatcha, Call(ball, "Play"), Call(gachapon, "OnShake"), Call(gachapon, "PlayDrumRoll"), Call(gachapon, "WaitingForTapToOpen"));
            Events(ballEvents, Call(gachapon, "CallFsmActionEnd"), Call(gachapon, "DoneAnimation", true), null, null);

            gachapon.result.AddComponent<AnimatorTrigger>();
            gachapon.result.SetActive(false);
            Build.Set(gachapon, "resetEvents", Call(machine, "SetActive", true));
            Build.Get<UnityEvent>(gachapon, "resetEvents").AddPersistentListener(gachapon.result, "SetActive", false);

            GameObject piggy = Build.Get<GameObject>(gachapon, "piggyPanel");
            piggy.AddComponent<Animator>();
            piggy.SetActive(false);
        }

        /// <summary>The four events of a TriggerEvents (A to D), as its inspector sets them.</summary>
        static void Events(TriggerEvents events, params UnityEvent[] calls)
        {
            string[] fields = { "eventA", "eventB", "eventC", "eventD" };
            for (int i = 0; i < fields.Length; i++)
            {
                Build.Set(events, fields[i], calls[i] ?? new UnityEvent());
            }
        }

        static UnityEvent Call(Object target, string method, object argument = null)
        {
            UnityEvent call = new UnityEvent();
            call.AddPersistentListener(target, method, argument);
            return call;
        }
    }
}

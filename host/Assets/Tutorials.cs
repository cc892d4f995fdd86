using Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace NorriZo.Host
{
    public static partial class Assets
    {
        /// <summary>
        /// The tutorials. The initial one, on a new player's first run: the boat only steers until the player
        /// drags, then jumps too until a tap, then stunts until a tap in the air; then the player taps the
        /// tutorial's tap button, and the key is earned when the boat dies. The gachapon one, in the menu after
        /// that run: the menu slideshow (tap through its pages) until the gachapon button is pressed, then a
        /// free gachapon of one common prize. The Rivr one: a cutout over the menu until Rivr opens, then a
        /// profile opened from the feed.
        /// </summary>
        static void Tutorials()
        {
            Add(Tutorial("TUT_INITIAL",
                State("steer", "did_move",
                    Action("ACTIVATE_BOAT", Bool("broadcastEvents", true), Bool("canTurn", true), Bool("canJump", false), Bool("canTrick", false)),
                    Action("ACTIVATE_FULL_RESULT", Bool("showFull", false)),
                    Action("SLICE_PATTERN", Entry("patternKey", "default", SerialValueType._string))),
                State("jump", "did_jump", Action("ACTIVATE_BOAT", Bool("canJump", true))),
                State("stunt", "did_trick", Action("ACTIVATE_BOAT", Bool("canTrick", true))),
                State("tap", "did_tap_next", Action("ACTIVATE_TAP", Bool("isActive", true))),
                State("ride", "character_did_die",
                    Action("ACTIVATE_TAP", Bool("isActive", false)),
                    Action("SKIP_TOUCHES", Entry("duration", "0.5", SerialValueType._float))),
                State("done", "",
                    Action("EARN_TUTORIAL_KEY"),
                    Action("ACTIVATE_FULL_RESULT", Bool("showFull", true)),
                    Action("ACTIVATE_BOAT", Bool("broadcastEvents", false)))), "tutorial.ingame");
            Add(Tutorial("TUT_GACHA",
                State("menu", "did_press_GachaponButton", Show(Slideshow())),
                State("gachapon", "did_show_gachapon_result",
                    Action("ACTIVATE_GACHAPON", Bool("freePurchase", true), Bool("showOnlyOne", true), Entry("rarity", "1", SerialValueType._int))),
                State("done", "", Action("EARN_TUTORIAL_KEY"))), "tutorial.gacha");
            Add(Tutorial("TUT_RIVR",
                State("menu", "did_load_rivr", Action("SHOW_CUTOUT", Entry("animate", "show", SerialValueType._string))),
                State("feed", "did_load_rivrprofile", Action("SHOW_CUTOUT", Entry("animate", "hide", SerialValueType._string))),
                State("done", "", Action("EARN_TUTORIAL_KEY"))), "tutorial.rivr");
        }

        /// <summary>
        /// The menu slideshow: three pages; its NextPage button turns the page, and the page-turn clip ends
        /// with DidFinishPage.
        /// </summary>
        static GameObject Slideshow()
        {
            TutorialSlideshow slideshow = Build.Prefab<TutorialSlideshow>("MenuSlideshow");
            slideshow.pages = new Sprite[3];
            for (int i = 0; i < slideshow.pages.Length; i++)
            {
                slideshow.pages[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
                slideshow.pages[i].name = "page" + (i + 1);
            }
            slideshow.gameObject.AddComponent<Animator>().AddEvent("TurnPage", 0.3f, "DidFinishPage");
            Build.Button(slideshow.transform, "NextPage", slideshow, "DidTap");
            return slideshow.gameObject;
        }

        static TutorialData Tutorial(string key, params TutorialState[] states)
        {
            return Build.Asset<TutorialData>("tutorialKey", key, "tutorialStates", Build.List(states));
        }

        static TutorialState State(string key, string exitKey, params TutorialAction[] actions)
        {
            return new TutorialState { stateKey = key, exitKey = exitKey, actions = actions, navigationKeys = new NavigationKey[0] };
        }

        static TutorialAction Action(string key, params SerialEntry[] entries)
        {
            return new TutorialAction { actionKey = key, table = new SerialTable { entries = entries } };
        }

        /// <summary>An action that only shows its prefab while the state lasts.</summary>
        static TutorialAction Show(GameObject prefab)
        {
            TutorialAction action = Action("SHOW_PREFAB");
            action.prefab = prefab;
            return action;
        }

        static SerialEntry Bool(string key, bool value)
        {
            return Entry(key, value ? "true" : "false", SerialValueType._bool);
        }

        static SerialEntry Entry(string key, string value, SerialValueType type)
        {
            return new SerialEntry { key = key, value = value, type = type };
        }
    }
}

using Tutorial;

namespace NorriZo.Host
{
    public static partial class Assets
    {
        /// <summary>
        /// The tutorials: the initial one (its key is earned when the first run ends), the gachapon one (open
        /// the gachapon, see a prize) and the Rivr one (open Rivr).
        /// </summary>
        static void Tutorials()
        {
            Add(Tutorial("TUT_INITIAL",
                State("run", "character_did_die"),
                State("done", "", Action("EARN_TUTORIAL_KEY"))), "tutorial.ingame");
            Add(Tutorial("TUT_GACHA",
                State("menu", "did_press_gachapon"),
                State("gachapon", "did_show_gachapon_result", Action("ACTIVATE_GACHAPON", Entry("freePurchase", "true", SerialValueType._bool), Entry("showOnlyOne", "true", SerialValueType._bool), Entry("rarity", "1", SerialValueType._int))),
                State("done", "", Action("EARN_TUTORIAL_KEY"))), "tutorial.gacha");
            Add(Tutorial("TUT_RIVR",
                State("menu", "did_press_rivr"),
                State("done", "", Action("EARN_TUTORIAL_KEY"))), "tutorial.rivr");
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

        static SerialEntry Entry(string key, string value, SerialValueType type)
        {
            return new SerialEntry { key = key, value = value, type = type };
        }
    }
}

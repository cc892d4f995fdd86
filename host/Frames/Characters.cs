using EnhancedUI.EnhancedScroller;

namespace NorriZo.Host
{
    public static partial class Frames
    {
        /// <summary>Character select (a scroller of CharacterSelectItem cells) and the gachapon.</summary>
        static void Characters()
        {
            CharacterSelectFrame select = Animated<CharacterSelectFrame>("characterselect");
            Back(select);
            Build.Get<UnityEngine.UI.Text>(select, "nameText").gameObject.AddComponent<UnityEngine.UI.Outline>();
            Build.Set(select, "itemPrefab", Item<CharacterSelectItem>("CharacterSelectItem"));
            Build.Set(select, "emptyPrefab", Item<EnhancedScrollerCellView>("EmptyCell"));
            Wire(Build.Get<UnityEngine.GameObject>(select, "playButton"), select, "DidPressPlay");
            Wire(Build.Get<UnityEngine.GameObject>(select, "buyButton"), select, "BuyCharacter");
            Build.Button(select.transform, "CustomizeButton", select, "DidPressCustomize");
            Build.Button(select.transform, "GachaponButton", select, "DidPressGachapon");
            Build.Button(select.transform, "RivrButton", select, "DidPressRivr");

            GachaponFrame gachapon = Animated<GachaponFrame>("gachapon");
            Wire(Build.Get<UnityEngine.GameObject>(gachapon, "backButton"), gachapon, "DidPressBack");
            Wire(Build.Get<UnityEngine.GameObject>(gachapon, "buyButton"), gachapon, "DidPressBuy");
            Wire(Build.Get<UnityEngine.GameObject>(gachapon, "awesomeButton"), gachapon, "DidPressAwesomeButton");
        }
    }
}

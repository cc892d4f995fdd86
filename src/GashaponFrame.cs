/*
 * A screen frame that shows the best score and the coin count when it starts, and resets the game
 * and replays the intro from its restart handler; the buy and settings handlers are empty.
 */
using UnityEngine;
using Lanretor.Util;
using NorriZo;
using UnityEngine.UI;

public class GashaponFrame : ScalingFrame 
{
	public Text distanceText;

	void Start()
	{
		// "n2" gives two decimals with group separators, for example 1234.5 becomes "1,234.50" in
		// an English culture.
		distanceText.text = SingletonBehaviour<GameManager>.Instance.CurrentBestScore.ToString("n2");
		GameObject.FindObjectOfType<GameUI>().SetCoins(SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerInfo.Resources.Coins, false);
	}
	
	public void DidPressRestart()
	{
		SingletonBehaviour<GameManager>.Instance.ResetGame();
		RMFrameManager.Instance.HideAll(true);
		SingletonBehaviour<GameManager>.Instance.PlayIntro();
	}

	public void DidPressBuy()
	{
	}

	public void DidPressSettings()
	{
	}
}

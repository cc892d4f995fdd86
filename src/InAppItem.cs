/*
 * Drives one shop row. SetData fills the labels from InAppData, and the store price replaces the
 * fallback priceString when the store has one. Pressing buy first points the purchase receiver's
 * coin-burst callback and spawn position at this row, then starts the purchase, so reward
 * particles can appear from the row that was bought.
 */
using Lanretor;
using Lanretor.UI;
using Lanretor.Util;
using Lanretor.Monetization;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Common.Audio;

public class InAppItem : MonoBehaviour {

	public Text title;
	public Image image;
	public Text quantity;
	public Text price;

	public IInAppItemSource inAppSource;

	private InAppData inAppData;

    [SerializeField] CoinRewardBurst coinRewardBurst;

    public void SetData(InAppData data)
    {
        inAppData = data;
	    title.text = Localizer.GetText(data.name);
	    quantity.text = data.quantity.ToString();
	    price.text = data.priceString;
        image.sprite = data.image;
        // The image is resized to its sprite's native pixel size, so each row's icon keeps its own
        // dimensions.
        image.SetNativeSize();
		string userprice = PurchaseManager.Instance.GetPriceForProductId(data.productID);
		if (userprice != null) {
			price.text = userprice;
		}
    }

    void PlayCoinParticles(double p_coinsToAdd)
    {
        CoinBurstSpawner.Instance.SpawnCoinBurst(transform.position, p_coinsToAdd);
    }

    public void DidPressBuyButton()
    {

        SingletonBehaviour<PurchaseReceiver>.Instance.coinBurstCallback = PlayCoinParticles;
        SingletonBehaviour<PurchaseReceiver>.Instance.spawnPosition = transform.position;
        PurchaseManager.Instance.Purchase(inAppData.productID);
    }
}

/*
 * Flies a new coin from a position to the object tagged "CoinFrame" with DOTween, shrinking it
 * over one second, then adds the coins to player data and destroys it.
 */
using DG.Tweening;
using Lanretor.Util;
using UnityEngine;

public class CoinSpawner : MonoBehaviour
{
    public GameObject coinPrefab;
    public void SpawnCoin(double coinsGained,Vector3 position)
    {
        GameObject newCoin = Instantiate(coinPrefab, position, Quaternion.identity);
        GameObject targetGO = GameObject.FindGameObjectWithTag("CoinFrame");
        newCoin.transform.SetParent(targetGO.gameObject.transform);
        newCoin.transform.localScale = new Vector3(0.75f, 0.75f, 1);
        Vector3 targetPosition = targetGO.gameObject.transform.position;
        newCoin.gameObject.transform.DOMove(targetPosition, 1f);
        // Coins are credited only when the scale tween completes, not at spawn.
        newCoin.gameObject.transform.DOScale(new Vector3(0.2f, 0.2f, 0f), 1f).OnComplete(() =>
        {
            SingletonBehaviour<PlayerDataManager>.Instance.AddCoins(coinsGained, 0f);
            Destroy(newCoin);
        });
    }
}

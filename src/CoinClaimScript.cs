using System.Collections;
using UnityEngine;

/// <summary>
/// On the level-done reward holder: when it shows, the level's prize is claimed. Coins fly to the
/// coin label, the label counts up by amount and follows the balance again, then the game moves on.
/// </summary>
public class CoinClaimScript : MonoBehaviour {

    public static int amount;
    public GameObject coinPrefab;
    public CoinsAmount coinsAmountLabel;
    public UiManager_MainScene uiManagerMainSceneIns;
    public int flyingCoins = 5;

    void OnEnable() {
        StartCoroutine(claimIE());
    }

    IEnumerator claimIE() {
        // The label starts from the balance before the prize.
        coinsAmountLabel.setCoinsAmount(amount);
        Vector2 labelPosition = coinsAmountLabel.GetComponent<RectTransform>().anchoredPosition;
        for (int i = 0; i < flyingCoins; i++) {
            RecievingCoin coin = Instantiate(coinPrefab, transform).GetComponent<RecievingCoin>();
            // Each coin spreads around the middle first; reachedMiddle waits a second, then sends it
            // to the label, where it is removed.
            coin.moveCoinsToTarget(new Vector2(Random.Range(-150, 150), Random.Range(-150, 150)), i);
            coin.reachedMiddle(labelPosition);
            SoundEffectManager.instance.playCoinBirth();
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(1.8f);
        coinsAmountLabel.increaseCoinsAmount(amount);
        CoinsAmount.setDontUpdateCoinsAmount(false);
        yield return new WaitForSeconds(0.5f);
        uiManagerMainSceneIns.goToMainMenuOrNextLevelAfterGivingCoinAnimation();
    }
}

using UnityEngine;
using DG.Tweening;

/// <summary>
/// A pickup that grants coins once, on the first GetFreeCoin call while AddCoin is true.
/// </summary>
public class FreeCoinItem : MonoBehaviour
{
    public bool AddCoin = true;

    public void Start()
    {
    }

    public void GetFreeCoin()
    {
        if (!AddCoin)
        {
            return;
        }

        GameDataManager.Instance.CoinCount += CoinAward.WatchVideo;
        // The object lives 6 s longer; AddCoin is cleared so further calls in that time add nothing.
        AddCoin = false;
        Destroy(gameObject, 6f);
    }
}

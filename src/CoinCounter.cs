using UnityEngine;
using TMPro;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.UI;

public class CoinCounter : MonoBehaviour
{
    private PlayfabManager playfabManager;
    public TextMeshProUGUI CoinCountText;
    public int targetCoinCount = 0;

    // Start is called before the first frame update
    void Start()
    {
        playfabManager = GameObject.Find("PlayfabManager").GetComponent<PlayfabManager>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (!playfabManager) return;
        // Throws if the wallet has no "CO" entry yet.
        targetCoinCount = playfabManager.player.Wallet["CO"];

        // The displayed text is the current value; unparsable text reads as 0 and snaps straight
        // to the target.
        int.TryParse(CoinCountText.text,out int currentCoinCount);

        if (targetCoinCount == currentCoinCount) return;
        else if (currentCoinCount == 0)
        {
            CoinCountText.text = targetCoinCount.ToString();
        }
        else
        {
            // Moves half the gap plus one per frame; for example, 10 to 100 gives 56, then 79.
            int step = (targetCoinCount - currentCoinCount)/2 + 1;
            // Small gaps snap to the target so the count always ends exactly on it.
            if (Mathf.Abs(step) <= 2)
            {
                CoinCountText.text = targetCoinCount.ToString();
            }
            else
            {
                CoinCountText.text = (currentCoinCount + step).ToString();
            }
        }
    }
}

/*
 * Holds a stage button's name and cleared flag, and tints its Image yellow when cleared or gray
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelectButton : MonoBehaviour
{
    public bool Cleared = false;

    public string StageName="";

    void InitializeButton()
    {
        if(Cleared)
        {
            GetComponent<Image>().color = Color.yellow;
        }
        else
        {
            GetComponent<Image>().color = Color.gray;
        }
    }
}

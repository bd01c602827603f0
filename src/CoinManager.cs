/*
 * Spawns a coin popup after waitSec seconds at a world position and writes the amount into its
 * Canvas/CoinAmountText label, which the prefab must contain.
 */
using Prototypes;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CoinManager : MonoBehaviour
{
    public GameObject CoinUIPrefab;
    public float waitSec; 
    
    public IEnumerator GenerateCoinUI(int amount,Vector3 pos)
    {
        yield return new WaitForSeconds(waitSec);
        var go = Instantiate(CoinUIPrefab,pos,Quaternion.identity);
        go.transform.Find("Canvas").Find("CoinAmountText").GetComponent<TextMeshProUGUI>().text = amount.ToString();
    }
}

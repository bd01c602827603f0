using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// BarValue is kept within 0 to 100 and drawn as the fill of the bar Image.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public Image Bar;
    private float barValue;

    public float BarValue
    {
        get { return barValue; }
        set
        {
            barValue = Math.Clamp(value, 0f, 100f);
            Bar.fillAmount = barValue / 100f;
        }
    }

    public void EnableProgressBar()
    {
        gameObject.SetActive(true);
    }
}

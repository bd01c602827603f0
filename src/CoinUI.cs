using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CoinUI : MonoBehaviour
{
    public float killAt;
    public float upSpeed;
    private float lifetime = 0;
    public SpriteRenderer coinSpriteRenderer;
    public TextMeshProUGUI coinAmountText;

    // Update is called once per frame
    void Update()
    {
        // The popup is destroyed once it is older than killAt.
        if(lifetime > killAt){
            Destroy(gameObject);
        }
        lifetime += Time.deltaTime;
        // The rise speeds up with age.
        transform.Translate(0,lifetime / killAt * upSpeed, 0);

        var clr = coinSpriteRenderer.color;
        // The coin only fades to half alpha by killAt, while the text fades out completely.
        clr.a = 1f - lifetime / killAt / 2;
        coinSpriteRenderer.color = clr;
        var txtClr = coinAmountText.color;
        txtClr.a = 1f - lifetime / killAt;
        coinAmountText.color = txtClr;

    }
}

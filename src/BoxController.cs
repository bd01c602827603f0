/*
 * Flashes a box between two warning colours once a blast reaches it, then spawns its break effect
 * after about WarnTime. BreakWithExplosion sets the flag and start time that Update reads, using
 * GameManager's running gameTime as the clock; hiding the box itself is left to the caller.
 */
using System.Collections;
using System.Collections.Generic;
using Prototypes;
using UnityEngine;

public class BoxController : MonoBehaviour
{
    public GameObject BoxBreakEffectObj;
    public bool hasStartedBreaking = false;
    private float breakTime = 0f;
    public float WarnTime = 0.8f;
    private GameManager gameManager;
    private SpriteRenderer spriteRenderer;
    public List<Color> WarnColors;
    public AnimationCurve WarnAnimationCurve;
    public float WarnAnimationDuration = 1f;

    void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (hasStartedBreaking)
        {
            // WarnTime splits into four quarters, each eased through the curve from 0 to 1 while
            // the colour swings between WarnColors[1] and WarnColors[0], so at least two colours
            // are needed; e.g. WarnTime 0.8 and gameT 0.3 fall in the second quarter with curve
            // input 4*0.1/0.8 = 0.5. Past the fourth quarter the last branch keeps running with
            // inputs above 1.
            var gameT = gameManager.gameTime - breakTime;

            if (gameT < WarnTime / 4)
            {
                spriteRenderer.color = Color.Lerp(WarnColors[1], WarnColors[0], WarnAnimationCurve.Evaluate(4 * gameT / WarnTime));
            }
            else if (gameT < 2 * WarnTime / 4)
            {
                gameT -= 1 * WarnTime / 4;
                spriteRenderer.color = Color.Lerp(WarnColors[0], WarnColors[1], WarnAnimationCurve.Evaluate(4 * gameT / WarnTime));
            }
            else if (gameT < 3 * WarnTime / 4)
            {
                gameT -= 2 * WarnTime / 4;
                spriteRenderer.color = Color.Lerp(WarnColors[1], WarnColors[0], WarnAnimationCurve.Evaluate(4 * gameT / WarnTime));
            }
            else
            {
                gameT -= 3 * WarnTime / 4;
                spriteRenderer.color = Color.Lerp(WarnColors[0], WarnColors[1], WarnAnimationCurve.Evaluate(4 * gameT / WarnTime));
            }
        }
    }

    public IEnumerator BreakWithExplosion()
    {
        yield return null;
        hasStartedBreaking = true;
        breakTime = gameManager.gameTime;

        yield return new WaitForSeconds(WarnTime * Functions.GetRandomValueBtw(0.9f,1.1f));
        Instantiate(BoxBreakEffectObj, transform.position.Slide(z: -0.01f), Quaternion.identity);

    }
}

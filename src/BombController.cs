/*
 * Drops a path marker every 0.1 seconds of accumulated time while the bomb is held. Once the bomb
 * is released, it watches its speed to decide when it has come to rest. Resting means the last 20
 * physics-step speeds average below 0.05 and the oldest exceeds the newest. The first time that
 * holds, the bomb starts the board's blast at its rounded position and its own Bang.
 */
using Prototypes;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BombController : MonoBehaviour
{
    private BoardManager boardManager;

    public string BombType;
    public float BombEffectTime;
    public GameObject BombEffectObj;
    public bool isReleased = false;
    private bool hasBanged = false;
    public GameObject bombPathIndicatorCirclePrefab;
    private Rigidbody2D rb;
    public float BombRange; 
    private const int BangCheckFrameNum = 20;
    private const float StopMagnitude = 0.05f;
    private float pathCircleT = 0;
    private List<float> magnitudes = new List<float>();
    private List<GameObject> circles;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        boardManager = GameObject.Find("BoardManager").GetComponent<BoardManager>();
    }

    private void FixedUpdate()
    {

        pathCircleT += Time.deltaTime;

        if (isReleased)
        {
            magnitudes.Add(rb.velocity.magnitude);
            if(magnitudes.Count > BangCheckFrameNum)
            {
                magnitudes.RemoveAt(0);
            }

            if (magnitudes.Count < BangCheckFrameNum) return;

            // E.g. a bomb sliding steadily at 0.04 averages low, but its oldest sample is not
            // larger than its newest, so it does not explode yet.
            if (magnitudes.Average() < StopMagnitude && magnitudes[0] > magnitudes[BangCheckFrameNum - 1])
            {
                if(hasBanged)return;

                hasBanged = true;
                var bombRoundPos = Vectors.Round(transform.position);
                StartCoroutine(boardManager.ExplodeBomb(new Vector2(bombRoundPos.x,bombRoundPos.y),this));
                StartCoroutine(Bang());
            }
        }
        else
        {
            if(pathCircleT > 0.1 )
            {
                pathCircleT = 0;
                Instantiate(bombPathIndicatorCirclePrefab, transform.position.Slide(z: 0.01f), Quaternion.identity);
            }
        }

    }

    public IEnumerator Bang()
    {
        // After half a second the bomb turns invisible, stops colliding and ignores forces, then
        // spawns its effect.
        yield return new WaitForSeconds(0.5f);
        var clr = GetComponent<SpriteRenderer>().color;
        clr.a = 0;
        GetComponent<SpriteRenderer>().color = clr;
        GetComponent<Collider2D>().enabled = false;
        GetComponent<Rigidbody2D>().isKinematic = true;

        Instantiate(BombEffectObj, transform.position.Slide(z: -0.01f), Quaternion.identity);

        yield return null;

    }
}

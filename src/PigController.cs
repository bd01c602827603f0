/*
 * Marks a pig dead at once, then after the given delay spawns its death effect and pushes it on z.
 * It throws the pig with an impulse weakened by distance, plus a random spin, and turns off its
 * collider.
 */
using Prototypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PigController : MonoBehaviour
{
    public GameObject PigDieEffectObj;
    [HideInInspector]public bool isDead = false;
    private Rigidbody2D rb;
    private Collider2D col;

    public float DieForce;
    public float DieTorque;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();
    }

    public IEnumerator Die(float waitSec,int distFromBomb)
    {
        isDead = true;
        yield return new WaitForSeconds(waitSec);
        Instantiate(PigDieEffectObj,Prototypes.Vectors.Slide(transform.position,0,0,-0.01f),Quaternion.identity);

        transform.position  = Prototypes.Vectors.Slide(transform.position,0,0,-0.02f);

        List<int> nums = new List<int>();
        nums.Add(1);
        nums.Add(2);
        
        var forceVec = Prototypes.Vectors.GetRandomNormalizedVector2(nums);

        // The random direction is bent upward and scaled to DieForce, then divided by the
        // distance; e.g. distance 2 halves the impulse.
        forceVec = ((forceVec + Vector2.up ).normalized * DieForce) / distFromBomb;

        rb.AddForce(forceVec,ForceMode2D.Impulse);
        rb.AddTorque(Functions.GetRandomValueBtw(DieTorque,-DieTorque),ForceMode2D.Impulse);

        col.enabled = false;


        yield return null;  
    }
}

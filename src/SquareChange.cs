using UnityEngine;

public class SquareChange : MonoBehaviour
{
    public int HP = 5;
    private Rigidbody2D rb2d;
    private Transform tr2d;
    private GameObject gm;

    // Start is called before the first frame update
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Velocity is set every frame, so with HP 5 the object moves right at 5 units per second.
        rb2d.velocity = new Vector2(HP, 0);
    }
}

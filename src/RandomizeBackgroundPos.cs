using UnityEngine;

public class RandomizeBackgroundPos : MonoBehaviour
{
    public float MinX;
    public float MaxX;

    // Start is called before the first frame update
    void Start()
    {
        // Argument order does not matter; GetRandomValueBtw accepts either bound first.
        transform.GetComponent<RectTransform>().position = new Vector2(Functions.GetRandomValueBtw(MaxX,MinX),transform.GetComponent<RectTransform>().position.y);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

/*
 * Sets both bars to 50 at start, then on each physics step moves them up or down by one while
 * keypad plus or minus is held; holding both leaves them unchanged.
 */
using UnityEngine;

public class Demo : MonoBehaviour
{

    public ProgressBar Pb;
    public ProgressBarCircle PbC;

    // Use this for initialization
    void Start()
    {
        Pb.BarValue = 50;
        PbC.BarValue = 50;
    }

    void FixedUpdate()
    {
        if (Input.GetKey(KeyCode.KeypadPlus))
        {
            Pb.BarValue += 1;
            PbC.BarValue += 1;
        }

        if (Input.GetKey(KeyCode.KeypadMinus))
        {
            Pb.BarValue -= 1;
            PbC.BarValue -= 1;
        }
    }

}

/*
 * Resizes the RectTransform so that height equals width times TargetRatio. Size is taken from the
 * height or the width, and Update repeats this every frame while always is set.
 */
using UnityEngine;

public class AspectRatio : MonoBehaviour{
    public float TargetRatio;
    [InspectorName("From Height ifnot: width")]
    public bool FromHeight;
    public int ManualHeight;
    public int ManualWidth;
    public bool always = true;

    private void Start() {
        Vector2 size = GetComponent<RectTransform>().sizeDelta;
        if (FromHeight) {
            if (ManualHeight == 0) {
                // Height drives width: width = height / TargetRatio, e.g. height 200 and ratio 2
                // give width 100. A TargetRatio of zero gives an infinite float width.
                GetComponent<RectTransform>().sizeDelta = new Vector2(size.y / TargetRatio, size.y);
            } else {
                GetComponent<RectTransform>().sizeDelta = new Vector2(ManualHeight / TargetRatio, ManualHeight);
            }
        } else {
            if (ManualWidth == 0) {
                // A ManualWidth of zero means the current width is used, e.g. width 300 with ratio
                // 0.5 gives height 150.
                GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, size.x * TargetRatio);
            } else {
                GetComponent<RectTransform>().sizeDelta = new Vector2(ManualWidth, ManualWidth * TargetRatio);
            }
        }
    }

    private void Update() {
        if (always) {
            Start();
        }
    }
}

/*
 * SayHello shows the assigned panel and writes a log line.
 */
using UnityEngine;

public class TutorialMessageManager : MonoBehaviour{
    public GameObject panel;

    public void SayHello() {
        panel.SetActive(true);
        MyLog.Print("Asdfe");
    }
}

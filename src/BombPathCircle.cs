/*
 * Hides this marker when a collider not tagged Bomb enters its trigger.
 */
using UnityEngine;

public class BombPathCircle : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag != "Bomb")
        {
            gameObject.SetActive(false);
        }
    }
}

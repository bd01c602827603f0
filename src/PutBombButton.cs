/*
 * On click, drops the selected bomb at once at the rounded world position of the first touch,
 * already marked as released. It also hides the tutorial loader, plays a drop sound, blocks input
 * for 2.5 seconds and spends one of the item.
 */
using UnityEngine;
using UnityEngine.UI;

using Prototypes;
using Seldario.TutorialEngine;

public class PutBombButton : MonoBehaviour{
    GameManager gameManager;
    BombTouchArea bombTouchArea;
    PrefabManager prefabs;
    PanelManager panelManager;
    AudioSource audioSource;

    public AudioClip dropBombClip;

    private void Start() {
        // A BombTouchArea must be on this object or a parent, since its touch-to-world conversion
        // gives the drop point.
        bombTouchArea = transform.GetComponentInParent<BombTouchArea>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        prefabs = GameObject.Find("PrefabManager").GetComponent<PrefabManager>();
        panelManager = GameObject.Find("PanelManager").GetComponent<PanelManager>();
        audioSource = GetComponent<AudioSource>();

        GetComponent<Button>().onClick.AddListener(() => {
            TutorialLoader.instance.gameObject.SetActive(false);
            audioSource.PlayOneShot(dropBombClip);

            Vector3Int pos = Vectors.Round(bombTouchArea.GetTouchWorldPos());
            // The new bomb is stored in the shared currentItemObj, replacing any earlier
            // reference.
            gameManager.currentItemObj = Instantiate(prefabs.BombPrefabs[gameManager.currentItem], pos, Quaternion.identity);

            BombController bombController;
            gameManager.currentItemObj.TryGetComponent(out bombController);
            if (bombController) {
                bombController.isReleased = true;
            }

            StartCoroutine(panelManager.EnablePanelForSeconds("DisableUserInputPanel", 2.5f));
            gameManager.ConsumeCurrentItem();
        });
    }
}

/*
 * Places a bomb by touch. Pressing over this area spawns the selected bomb prefab. Dragging moves
 * it to rounded world coordinates and holds it still. Lifting inside the area releases it, plays a
 * sound, blocks input for DisableUserInputSec and spends one of the item. Dragging out of the
 * area, or lifting outside it, destroys the bomb without spending anything. The bomb in hand is
 * shared through GameManager.currentItemObj, and the inventory count of the current item is
 * checked in every phase.
 */
using UnityEngine;

using Prototypes;

public class BombTouchArea : MonoBehaviour{
    public GameManager gameManager;
    PrefabManager prefabs;
    PanelManager panelManager;
    Vector3 currentTouchPos;

    public float DisableUserInputSec;
    public AudioClip dropBombClip;
    AudioSource audioSource;

    private void Start() {
        prefabs = GameObject.Find("PrefabManager").GetComponent<PrefabManager>();
        panelManager = GameObject.Find("PanelManager").GetComponent<PanelManager>();
        audioSource = GetComponent<AudioSource>();
    }

    private void Update() {
        // Input is ignored unless the pointer is over this area or drags a bomb not yet released;
        // GetTouch(0) needs an active touch.
        bool isDragging = gameManager.currentItemObj && !gameManager.currentItemObj.GetComponent<BombController>().isReleased;
        if (!isDragging && !Functions.CheckPointerOnGameObject(GetTouchScreenPos(), gameObject, true)) return;

        if (Input.GetMouseButtonDown(0)) {
            Vector3 worldPos = GetTouchWorldPos();
            // No bomb is spawned when the selected item's count is zero or below.
            if (!(gameManager.inventory[gameManager.currentItem] > 0)) return;
            Debug.Log("Instantiating Bomb: " + gameManager.currentItem);
            gameManager.currentItemObj = Instantiate(prefabs.BombPrefabs[gameManager.currentItem], worldPos, Quaternion.identity);
        }

        if (Input.GetMouseButton(0)) {
            // Returns when no bomb is held, e.g. after an earlier frame's drag out of the area
            // destroyed it.
            if (!gameManager.currentItemObj || !(gameManager.inventory[gameManager.currentItem] > 0)) return;
            currentTouchPos = GetTouchScreenPos();
            if (!Functions.CheckPointerOnGameObject(currentTouchPos, gameObject, true)) {
                Destroy(gameManager.currentItemObj);
                return;
            }
            // Moving to a rounded position and zeroing velocity each frame keeps the held bomb
            // from falling or drifting while dragged.
            Vector3Int roundedPos = Vectors.Round(GetTouchWorldPos());
            gameManager.currentItemObj.transform.position = roundedPos;
            gameManager.currentItemObj.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
        }

        if (Input.GetMouseButtonUp(0)) {
            if (!gameManager.currentItemObj || !(gameManager.inventory[gameManager.currentItem] > 0)) return;
            // Uses the last position recorded while held, not a fresh touch read, to choose
            // between release and discard.
            if (Functions.CheckPointerOnGameObject(currentTouchPos, gameObject, true)) {
                audioSource.PlayOneShot(dropBombClip);
                BombController bombController;
                gameManager.currentItemObj.TryGetComponent(out bombController);
                // Setting isReleased turns off the dragging check at the top of Update, so this
                // area stops treating the bomb as in hand.
                if (bombController) {
                    bombController.isReleased = true;
                }
                StartCoroutine(panelManager.EnablePanelForSeconds("DisableUserInputPanel", DisableUserInputSec));
                gameManager.ConsumeCurrentItem();
            } else {
                Destroy(gameManager.currentItemObj);
            }
        }
    }

    /// <summary>
    /// Reads only the first touch, so an active touch is required; mouse input alone gives none.
    /// </summary>
    public Vector3 GetTouchScreenPos() {
        return Input.GetTouch(0).position;
    }

    public Vector3 GetTouchWorldPos() {
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(GetTouchScreenPos());
        worldPos.z = 0f;
        return worldPos;
    }
}

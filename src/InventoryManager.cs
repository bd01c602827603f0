/*
 * Creates one clickable sprite per GameManager inventory entry, keyed by item id, and keeps their
 * counts, frames and the current item in step with that inventory. InitializeInventory must run
 * first, since the other methods look buttons up by id, and it auto-selects the first entry. When
 * a count reaches zero, UpdateInventory greys out and disables that button, and if the item was
 * current, moves the selection to the first item still in stock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class InventoryManager : MonoBehaviour
{
    [SerializeField] private EventSystem eventSystem;
    GameManager gameManager;
    PrefabManager prefabs;
    public RectTransform ItemSpritesOriginTr;
    private Dictionary<string, GameObject> SelectItemButtons = new Dictionary<string, GameObject>();

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        prefabs = GameObject.Find("PrefabManager").GetComponent<PrefabManager>();
    }

    public void InitializeInventory()
    {
        foreach(var item in gameManager.inventory.Keys)
        {
            int num = gameManager.inventory[item];
            GameObject spr = Instantiate(prefabs.ItemSpritePrefabs[item],ItemSpritesOriginTr);
            // Add throws on an id that is already a key, so a second InitializeInventory call
            // fails here.
            SelectItemButtons.Add(item,spr);
            spr.transform.Find("ItemNum").GetComponent<TextMeshProUGUI>().text = num.ToString();
            // Each foreach iteration has its own item variable, so every button's listener reports
            // its own id.
            spr.GetComponent<Button>().onClick.AddListener(() => OnSelectItemButtonClicked(item));
            if(SelectItemButtons.Count == 1) autoSelectItemButton(item);
        }
    }
    
    public void UpdateInventory()
    {
        foreach(var id in SelectItemButtons.Keys)
        {
            GameObject spr = SelectItemButtons[id];
            TextMeshProUGUI num = spr.transform.Find("ItemNum").GetComponent<TextMeshProUGUI>();
            num.text = gameManager.inventory[id].ToString();
            if(gameManager.inventory[id] == 0)
            {
                num.color = Color.gray;
                spr.transform.Find("SelectedFrame").gameObject.SetActive(false);
                spr.GetComponent<Button>().interactable = false;

                if(gameManager.currentItem == id)
                {
                    // The first entry with a count of at least 1, in dictionary order, is chosen;
                    // if none remain, currentItem stays on the empty item.
                    foreach(var item in gameManager.inventory)
                    {
                        if(item.Value >= 1)
                        {
                            autoSelectItemButton(item.Key);
                            break;
                        }
                    }
                }
            }
        }
    }

    public void OnSelectItemButtonClicked(string item)
    {
        gameManager.currentItem=item;
        // The clicked button is the EventSystem's current selection, so only its frame is shown
        // and all the others are hidden.
        GameObject selectedObj = eventSystem.currentSelectedGameObject;
        foreach(var id in SelectItemButtons.Keys)
        {
            GameObject obj = SelectItemButtons[id];
            obj.transform.Find("SelectedFrame").gameObject.SetActive(obj == selectedObj);
        }
    }

    public void autoSelectItemButton(string item)
    {
        gameManager.currentItem=item;
        // Unlike a click, this turns one frame on without clearing the others; both callers reach
        // it when no other frame is lit.
        GameObject obj = SelectItemButtons[item];
        obj.transform.Find("SelectedFrame").gameObject.SetActive(true);
    }
}

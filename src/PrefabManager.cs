/*
 * Keeps one instance via Singletonify. In Awake it turns three inspector-filled arrays of id and
 * prefab pairs into lookup dictionaries for maps, bombs and item sprites. Other components index
 * these by id, e.g. BombPrefabs by GameManager.currentItem.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using Prototypes;

using PlayFab.ClientModels;

public class PrefabManager : MonoBehaviour{
    static PrefabManager prefabManager;

    [SerializeField] PrefabInfo[] MapPrefabsInfo;
    public Dictionary<string, GameObject> MapPrefabs = new Dictionary<string, GameObject>();

    [SerializeField] PrefabInfo[] BombPrefabsInfo;
    public Dictionary<string, GameObject> BombPrefabs = new Dictionary<string, GameObject>();

    [SerializeField] PrefabInfo[] ItemSpritePrefabsInfo;
    public Dictionary<string, GameObject> ItemSpritePrefabs = new Dictionary<string, GameObject>();


    private void Awake() {

        Functions.Singletonify(ref prefabManager, this);

        // Index i pairs each entry's id with its own prefab. ToDictionary throws on a repeated id,
        // so ids must be unique within each array.
        MapPrefabs = Enumerable.Range(0, MapPrefabsInfo.Length).ToDictionary(i => MapPrefabsInfo[i].id, i => MapPrefabsInfo[i].gameObject);
        BombPrefabs = Enumerable.Range(0, BombPrefabsInfo.Length).ToDictionary(i => BombPrefabsInfo[i].id, i => BombPrefabsInfo[i].gameObject);
        ItemSpritePrefabs = Enumerable.Range(0, ItemSpritePrefabsInfo.Length).ToDictionary(i => ItemSpritePrefabsInfo[i].id, i => ItemSpritePrefabsInfo[i].gameObject);
    }





}

/*
 * Maps panel ids from the inspector-set PanelInfos array to their GameObjects once in Awake, then
 * shows, hides or toggles panels by id. The timed variants are coroutines and only run when passed
 * to StartCoroutine.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

public class PanelManager : MonoBehaviour
{
    public PanelInfo[] PanelInfos;
    private Dictionary<string,GameObject> panels =  new Dictionary<string, GameObject>();

    void Awake()
    {
        // ToDictionary throws on a repeated id, and later lookups of an id not in PanelInfos throw
        // KeyNotFoundException.
        panels = Enumerable.Range(0,PanelInfos.Length).ToDictionary(i => PanelInfos[i].id,i => PanelInfos[i].gameObject);
    }

    public void EnablePanel(string id)
    {
        panels[id].SetActive(true);
    }

    public void DisablePanel(string id)
    {
        panels[id].SetActive(false);
    }

    public void TogglePanel(string id)
    {
        panels[id].SetActive(!panels[id].activeSelf);
    }

    public IEnumerator EnablePanelForSeconds(string id,float sec)
    {
        EnablePanel(id);
        yield return new WaitForSeconds(sec);
        DisablePanel(id);
    }

    public IEnumerator DisablePanelForSeconds(string id,float sec)
    {
        DisablePanel(id);
        yield return new WaitForSeconds(sec);
        EnablePanel(id);
    }
}

/*
 * Static helpers shared across scripts: a UI raycast test for whether a screen point hits a given
 * object, a keep-the-first singleton setup, a short random hex id, and random picks from ranges,
 * arrays and lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Functions : MonoBehaviour
{
    public static bool CheckPointerOnGameObject(Vector3 touchPos,GameObject obj,bool mustBeFront)
    {
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        pointer.position = touchPos;
        List<RaycastResult> result = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointer,result);

        // With mustBeFront only the topmost hit counts, and an empty hit list gives false;
        // otherwise a match anywhere in the list is enough.
        if(mustBeFront)
        {
            if(result.Count==0){
                return false;
            }
            else if(result[0].gameObject == obj) return true;
            else return false;
        }
        else
        {
            foreach(var raycastResult in result)
            {
                if(raycastResult.gameObject == obj) return true;
            }
            return false;
        }
    }

    public static void Singletonify<T>(ref T singleton,T obj) where T : Component
    {
        // The first instance becomes the singleton and survives scene loads; any later one is
        // destroyed along with its whole GameObject.
        if(singleton == null)
        {
            singleton = obj;
            DontDestroyOnLoad(singleton.gameObject);
        }
        else
        {
            Destroy(obj.gameObject);
        }
    }

    public static string GenerateUUID(int length)
    {
        System.Guid guid = System.Guid.NewGuid();
        // A dashless GUID has 32 hex characters, so a length above 32 makes Substring throw.
        return guid.ToString().Replace("-","").Substring(0,length);
    }

    // One generator for every call, so calls in quick succession still differ.
    static readonly System.Random random = new System.Random();

    public static float GetRandomValueBtw(float a,float b)
    {
        // The order of the bounds does not matter: (5,2) and (2,5) both give a value from 2 up to
        // 5.
        if(b>a)
        {
            float diff = b-a;
            return a+diff*(float)random.NextDouble();
        }
        else
        {
            return b+(a-b)*(float)random.NextDouble();
        }
    }

    public static T GetRandom<T>(params T[] Params)
    {
        // Random.Range with int bounds excludes the upper one, so any index from 0 to Length-1 can
        // come up; an empty array throws.
        return Params[Random.Range(0,Params.Length)];
    }

    public static T GetRandom<T>(List<T> Params)
    {
        return Params[Random.Range(0,Params.Count)];
    }

}

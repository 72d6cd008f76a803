/*
 * Shows one object for the current level and hides the level's listed objects, using
 * GameMaster.gameLevel as the index into both arrays. At Start every non-null entry of
 * setActiveObj is switched off. Then the current level's entry is switched on, and each object in
 * that level's setInactiveObj group is switched off.
 */
using Assets.Source.Masters;
using UnityEngine;

public class SetObjActiveOnLevel : MonoBehaviour
{
    public GameObject[] setActiveObj;
    [System.Serializable]
    public class InactiveObjects
    {
        public GameObject[] objects;
    }

    public InactiveObjects[] setInactiveObj;

    
    void Start()
    {
        SetActiveAndInactiveObjects();
    }

    public void SetActiveAndInactiveObjects()
    {
        foreach (var l in setActiveObj)
        {
            if (l != null)
                l.SetActive(false);
        }


        // Both arrays need an entry at the current level index; a shorter array throws here or
        // below.
        if (setActiveObj[GameMaster.instance.gameLevel] != null)
        {
            setActiveObj[GameMaster.instance.gameLevel].SetActive(true);
        }
        
        if (setInactiveObj[GameMaster.instance.gameLevel] != null)
        {
            foreach (var g in setInactiveObj[GameMaster.instance.gameLevel].objects)
            {
                g.SetActive(false);
            }

        }

        
    }
}

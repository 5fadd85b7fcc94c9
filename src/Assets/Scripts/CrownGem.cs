/*
 * Component that holds a gem's ID string; Start and Update do nothing.
 */
using UnityEngine;

public class CrownGem : MonoBehaviour
{
    public string GemID;
    void Start()
    {

    }

    void Update()
    {
        
    }
}

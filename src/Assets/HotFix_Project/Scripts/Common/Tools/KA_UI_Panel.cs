/*
 * Deactivates its own GameObject on request, hiding it and its children.
 */
using Resource;
using UnityEngine;


public class HidePanel : MonoBehaviour 
{
	
    public void DeActive()
    {
        gameObject.SetActive(false);
    }



}

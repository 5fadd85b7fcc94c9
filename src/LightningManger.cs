/*
 * A lightning strike object. Start applies layer as the Light's culling mask, and Thunder plays a
 * random clip and then destroys the object after that clip's length. The flame events set
 * WeatherManager.isFlame on and off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightningManger : MonoBehaviour
{
    /// <summary>
    /// Used as a bitmask, not a layer index; 0 means the light lights nothing.
    /// </summary>
    public int layer = 0; 

    // Use this for initialization
    void Start ()
    {
        transform.GetComponent<Light>().cullingMask = layer;
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void Thunder()
    {
        // Integer Range(1, 4) gives a suffix from 1 to 3.
        string Thundername = "lightning_" + UnityEngine.Random.Range(1, 4);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, Thundername,false,1);

        if (transform.GetComponentInChildren<AudioSource>() != null)
        {
            // The clip length comes from the first child AudioSource found; if there is none, the
            // object is never destroyed here.
            StartCoroutine(LightningEnd(transform.GetComponentInChildren<AudioSource>().clip.length));
        }
    }

    IEnumerator LightningEnd(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(transform.gameObject);
    }

    public void FlameStart()
    {
        WeatherManager.instance().isFlame = true;
    }

    public void FlameEnd()
    {
        WeatherManager.instance().isFlame = false;
    }


}

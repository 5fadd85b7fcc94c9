/*
 * Linearly dims this GameObject's Light to zero over life seconds, then destroys that Light if
 * killAfterLife is set.
 */
using UnityEngine;

namespace EpicToonFX
{
	public class ETFXLightFade : MonoBehaviour 
	{
		[Header("Seconds to dim the light")]
		public float life = 0.2f;
		public bool killAfterLife = true;

		Light li;
		private float initIntensity;
		// Use this for initialization
		void Start () {
			if (gameObject.GetComponent<Light>())
			{
				li = gameObject.GetComponent<Light>();
				initIntensity = li.intensity;
			}
			else
			{
				print ("No light object found on "+ gameObject.name);
			}
		}
		
		// Update is called once per frame
		void Update () {
			if (gameObject.GetComponent<Light>())
			{
                // For example, intensity 2, life 0.2 and a 0.02 s frame remove 0.2, which reaches
                // zero after about life seconds.
                li.intensity -= initIntensity * (Time.deltaTime / life);
                if (killAfterLife == true && li.intensity <= 0)
                {
                    Destroy(gameObject.GetComponent<Light>());
                }
			}
		}
	}
}

using UnityEngine;

public class RollerGunTonRot : MonoBehaviour {
    public float GunTonRot = 0;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

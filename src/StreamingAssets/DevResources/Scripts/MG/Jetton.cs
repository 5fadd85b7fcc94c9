using UnityEngine;

public class Jetton : MonoBehaviour {
    public int JettonValue;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

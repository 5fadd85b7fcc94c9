using UnityEngine;

public class GridNumber : MonoBehaviour {
    public float gridWidght;
    public float girdHeight;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

using UnityEngine;

public class Man : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void PapermanEnd()
    {
        gameObject.SetActive(false);
    }
}

using UnityEngine;

public class BossEffects_ShowUp : MonoBehaviour
{
    public GameObject boss;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable() {
    }

    public void desself() {
        this.gameObject.SetActive(false);
    }
}

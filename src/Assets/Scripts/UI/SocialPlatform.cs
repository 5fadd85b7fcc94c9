using UnityEngine;
using UnityEngine.UI;

public class SocialPlatform : MonoBehaviour
{
    public string URL;
    // Start is called before the first frame update
    void Start()
    {
        transform.GetComponent<Button>().onClick.AddListener(ButDown);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ButDown()
    {
        if (URL != "")
        {
            Application.OpenURL(URL);
        }
      
    }
}

using UnityEngine;
using UnityEngine.UI;
public class MobileFlashScreen : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Starts the main flow before hiding this splash panel.
    /// </summary>
    public void gotoMainStart()
    {
        Canvas_Main.instance().MainStart();
        this.gameObject.SetActive(false);
    }
}

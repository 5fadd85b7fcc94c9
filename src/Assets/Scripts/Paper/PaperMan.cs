/*
 * Awake resets a PlayerPrefs flag to 0 and publishes this instance; PapermanStart shows Paperman
 * only while that flag is 0 or less, then sets it to 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PaperMan : MonoBehaviour
{
    public GameObject Paperman;
    private bool isplay = true;

    private static PaperMan _instance;
    public static PaperMan instance()
    {
        return _instance;
    }
    void Awake()
    {
        // Each Awake overwrites this, so instance() returns the most recently awakened one.
        _instance = this;
        PlayerPrefs.SetInt("isplay" , 0);
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
       
    }

    public void PapermanStart(){
        if (PlayerPrefs.GetInt("isplay") <= 0){
            Paperman.SetActive(true);
            PlayerPrefs.SetInt("isplay" , 1);
        }
    }
    
    

}

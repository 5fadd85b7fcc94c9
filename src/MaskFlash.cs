using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MaskFlash : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void flashEnd()
    {
        gameObject.SetActive(false);
    }
}

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoginStart : MonoBehaviour
{
    public GameObject StartGame;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void LoginEnd()
    {
        StartGame.SetActive(true);
        StartGame.GetComponent<Animator>().SetTrigger("show");
        transform.gameObject.SetActive(false);
    }
}

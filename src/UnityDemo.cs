/*
 * Binds two named buttons on wake so each click replaces the current scene with a demo scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnityDemo : MonoBehaviour
{
    private void Awake()
    {
        // Both buttons must be active in the scene under these exact names.
        GameObject.Find ("BtnOperate").GetComponent<Button> ().onClick.AddListener (Operate);
        GameObject.Find ("BtnEa").GetComponent<Button> ().onClick.AddListener (Ea);
    }

    private void Operate()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene ("OperateUnityDemoScene");
    }

    private void Ea()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene ("EaUnityDemoScene");
    }
}

/*
 * Event handlers on an animated object that drive the ghost and sign images held by
 * GhostFlashManager. GhostStart fades the ghost in and starts one slow downward move. SignStart
 * shows a random sign sprite at a random spot, and creates a tutorial prefab once per device
 * through a PlayerPrefs flag. GhostToSignEnd hides this object and both images, resets them to
 * transparent, and then calls GhostFlashManager.PlayerOver.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GhostFlash : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void GhostStart()
    {
        GhostFlashManager.instance().ghost.SetActive(true);
        GhostFlashManager.instance().ghost.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.5f);

        if (GhostFlashManager.instance().ghostMove == null)
        {
            // The move tween is created only when none is stored, so repeated calls do not stack
            // moves; it takes the ghost to local y -330 over 15 seconds.
            GhostFlashManager.instance().ghostMove = GhostFlashManager.instance().ghost.transform.DOLocalMoveY(-330, 15f);
        }

        PlayBoom();
    }

    public void SignStart()
    {
        // GetInt returns 0 for a missing "isTS" key, so the tutorial runs on the first sign only,
        // and the flag is then saved as 1.
        if (PlayerPrefs.GetInt("isTS") <= 0)
        {
            TutorialsManager.instance().InsProfab(GhostFlashManager.instance().sign.transform);
            PlayerPrefs.SetInt("isTS",1);
            TutorialsManager.instance().DelInit();
        }

        GhostFlashManager.instance().sign.GetComponent<Image>().sprite = GhostFlashManager.instance().signSprites[UnityEngine.Random.Range(0, GhostFlashManager.instance().signSprites.Length)];
        // The position is random within 0 to 30% of the screen width and height; for example,
        // 1920×1080 gives x up to 576 and y up to 324.
        GhostFlashManager.instance().sign.transform.localPosition = new Vector3(UnityEngine.Random.Range(0f, Screen.width * 0.3f), UnityEngine.Random.Range(0f, Screen.height * 0.3f),0);
        GhostFlashManager.instance().sign.SetActive(true);
        GhostFlashManager.instance().sign.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0.6f), 0.5f);
    }

    public void GhostToSignEnd()
    {
        gameObject.SetActive(false);

        GhostFlashManager.instance().ghost.SetActive(false);
        GhostFlashManager.instance().sign.SetActive(false);

        // Both alphas are reset to 0 so the next DOColor fade-in starts from transparent.
        GhostFlashManager.instance().sign.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        GhostFlashManager.instance().ghost.GetComponent<Image>().color = new Color(1, 1, 1, 0);

        GhostFlashManager.instance().PlayerOver();
    }

    public void PlayBoom()
    {
        // Integer Range(0, 2) picks Boom_0 or Boom_1; the sound is skipped when a child with that
        // name is found under this transform.
        string Boomname = "Boom_" + UnityEngine.Random.Range(0, 2).ToString();
        if (transform.Find(Boomname) == null)
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, Boomname, false, 1);
        }
    }

}

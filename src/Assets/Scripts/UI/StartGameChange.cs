/*
 * Sets up the start screen for each platform and shows a video through a RawImage. On Android and
 * iPhone it picks the matching sprite and panel, and only iPhone shows the more-games button.
 * While the component is enabled, a prepareCompleted handler switches the display to the second
 * texture and starts playback. OnDisable removes the handler and puts the placeholder texture
 * back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class StartGameChange : MonoBehaviour
{
    public Texture[] textures;


    public VideoPlayer Video;

    public Image FCM;

    public Sprite[] sprites;

    public GameObject[] FCMpanle;

    public Button MoreGames;
    // Start is called before the first frame update
    void Start()
    {
        MoreGames.onClick.AddListener(MoreGamesDown);
        // Only Android and iPhone are set up here; on other platforms the sprite, panels and
        // button stay as set in the scene.
        if (Application.platform == RuntimePlatform.Android)
        {
            FCM.sprite = sprites[0];
            FCMpanle[0].SetActive(true);
            FCMpanle[1].SetActive(false);
            MoreGames.gameObject.SetActive(false);
        }else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            FCM.sprite = sprites[1];
            FCMpanle[0].SetActive(false);
            FCMpanle[1].SetActive(true);
            MoreGames.gameObject.SetActive(true);

        }
    }

    private void OnEnable()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Video.renderMode = VideoRenderMode.RenderTexture;
            // On mobile the first texture is shown while the video prepares.
            Video.GetComponent<RawImage>().texture = textures[0];
        }
        // The handler is added on every enable and removed in OnDisable, so it never runs twice
        // after a re-enable.
        Video.prepareCompleted += OnVideoReady;
    }

    void OnVideoReady(VideoPlayer readyPlayer)
    {
        Video.renderMode = VideoRenderMode.RenderTexture;
        // The cast needs textures[1] to be a RenderTexture, or it throws an InvalidCastException
        // before playback starts.
        Video.targetTexture = (RenderTexture)textures[1];
        Video.GetComponent<RawImage>().texture = textures[1];
        readyPlayer.Play();
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnDisable()
    {
        Video.prepareCompleted -= OnVideoReady;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Restores the placeholder texture, so the next enable starts from the same state.
            Video.GetComponent<RawImage>().texture = textures[0];
        }
    }

    public void MoreGamesDown()
    {
        Debug.Log("更多游戏");
        // On other platforms the click only writes the log line.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            //更多游戏
            Application.OpenURL("https://apps.example/developer/studio");
        }
    }
}

using cn.m4399.operate;
using TapTap.Common;
using UnityEngine;

public class GameBoxSoftAD : MonoBehaviour
{
    public Sprite defaultSp;
    public Sprite softAdSp;
    private SpriteRenderer renderer;
    private void Awake()
    {
        renderer = this.GetComponent<SpriteRenderer>();
    }

    // Start is called before the first frame update
    void Start()
    {
        updateADShow();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void updateADShow()
    {
        renderer.sprite = defaultSp;
    }
}

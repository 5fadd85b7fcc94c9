using UnityEngine;
using DG.Tweening;

public class TaleAtlas : MonoBehaviour
{
    // 图块ID
    public int Aid;

    // 图块精灵
    public Sprite AtlasSprite;
    // 图块婚姻状态
    public bool isMarried;
    // 核心图块ID
    public int Marriedid;
    // 图块婴儿状态
    public bool isBaby;
    //性别
    public int Gender;
    //子女成员状态
    public bool isBabe;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a SpriteRenderer on this object; the sprite is applied once, so later changes to
        // AtlasSprite are not shown.
        transform.GetComponent<SpriteRenderer>().sprite = AtlasSprite;
        // Ids outside 1 to 6 leave Gender at its serialized value.
        switch (Aid)
        {
            case 1:                
                Gender = 1;
                break;
            case 2:
                Gender = 0;
                break;
            case 3:
                Gender = 0;
                break;
            case 4:
                Gender = 1;
                break;
            case 5:
                Gender = 1;
                break;
            case 6:
                Gender = 1;
                break;
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

}

/*
 * Cycles one lock tile through the manager's LockSprites. The tile starts on a random sprite, and
 * each click passed on by TextStitchingManager.CylinderPlay moves it to the next sprite with a
 * fade, then asks the manager to re-check the whole lock.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextStitching : MonoBehaviour
{
    public int TextId;
    public SpriteRenderer TextRenderer;
    /// <summary>
    /// Set while a fade is running, so ChangeSprite ignores further clicks until both 0.5 s tweens
    /// finish.
    /// </summary>
    bool ischange;

    // Start is called before the first frame update
    void Start()
    {
        // Integer Random.Range excludes the upper bound, so TextId is always a valid LockSprites
        // index.
        TextId =  Random.Range(0, TextStitchingManager.instance().LockSprites.Length);
        TextRenderer.sprite = TextStitchingManager.instance().LockSprites[TextId];
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ChangeSprite()
    {
        if (!ischange)
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "DownMirBtn");
            ischange = true;
            TextId = TextId + 1;
            // Wraps past the last sprite: with 4 sprites, TextId 3 becomes 4, which is more than
            // 3, so it resets to 0.
            if (TextId>TextStitchingManager.instance().LockSprites.Length-1)
            {
                TextId = 0;
            }
            TextRenderer.DOColor(new Color(1, 1, 1, 0), 0.5f).OnComplete(() =>
            {
                TextRenderer.sprite = TextStitchingManager.instance().LockSprites[TextId];
                TextRenderer.DOColor(new Color(1, 1, 1, 1), 0.5f).OnComplete(() =>
                {
                    ischange = false;
                    TextStitchingManager.instance().GameJudge();
                });
            });
        }
    }
}

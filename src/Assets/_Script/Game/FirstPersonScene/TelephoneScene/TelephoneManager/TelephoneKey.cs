/*
 * A phone key that plays a sound when pressed and fades its sprite in over 0.1 seconds. It then
 * hides the sprite again, appends Key to TelephoneManager's PressValue and asks the manager to
 * check the dial.
 */
using DG.Tweening;
using UnityEngine;

public class TelephoneKey : MonoBehaviour
{
    public int Key;
    /// <summary>
    /// False while the fade runs, so a second press before it completes is dropped.
    /// </summary>
    private bool isplay = true;
    // Start is called before the first frame update
    void Start()
    {
        transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void DownKey()
    {
        if (isplay)
        {

            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "pressPhone", false, 1);

            isplay = false;
            DOTween.To(() => transform.GetComponent<SpriteRenderer>().color, r => transform.GetComponent<SpriteRenderer>().color = r, new Color(1, 1, 1, 1), 0.1f).onComplete = () =>
            {
                AddPressValue();
            };
        }
    }
    public void AddPressValue()
    {
        transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        TelephoneManager.instance().PressValue.Add(Key);
        TelephoneManager.instance().DialTelephoneEnd();
        isplay = true;
    }
}

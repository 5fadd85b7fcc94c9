/*
 * Turns each child of the manager's MarkTransform into a clickable rating mark: a click stores its
 * position as the rating, fills the marks up to it and shows the confirm button.
 */
using Game.Base;
using Game.Env;
using UnityEngine;
using UnityEngine.UI;

public class GameMark : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        transform.GetComponent<Button>().onClick.AddListener(ButDown);
    }

    private void OnEnable()
    {
        // Every time the mark is enabled it resets to the first sprite, so a reopened panel starts
        // unfilled.
        transform.GetComponent<Image>().sprite = GameMarkManager.instance().MarkSprites[0];
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void ButDown()
    {
        GameMarkManager.instance().MarkIndex = transform.GetSiblingIndex();
        // Clicking sibling index 2 of five gives children 0 to 2 the second sprite and resets
        // children 3 and 4 to the first.
        for (var i = 0; i < GameMarkManager.instance().MarkTransform.childCount; i++)
            if (i <= transform.GetSiblingIndex())
                GameMarkManager.instance().MarkTransform.GetChild(i).GetComponent<Image>().sprite =
                    GameMarkManager.instance().MarkSprites[1];
            else
                GameMarkManager.instance().MarkTransform.GetChild(i).GetComponent<Image>().sprite =
                    GameMarkManager.instance().MarkSprites[0];
        GameMarkManager.instance().VerifyBut.gameObject.SetActive(true);
    }
}

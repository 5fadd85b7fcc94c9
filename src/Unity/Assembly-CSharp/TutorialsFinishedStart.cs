using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialsFinishedStart : MonoBehaviour
{
    /// <summary>
    /// 教学名称
    /// </summary>
    public ConstPara.teachContent TeachContent;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
    void OnEnable()
    {
        if (!Game.Util.Singleton<DataManager>.Instance.player.finishedTeach.Contains(TeachContent.ToString()) && TutorialsManager.instance().isTutorials)
        {
            StartCoroutine(InvokeActive());
        }
    }
    public IEnumerator InvokeActive()
    {
        yield return new WaitForSeconds(ConstPara.instance().FadeTime);
        TutorialsManager.instance().TutorialsStart(TeachContent);
    }

}

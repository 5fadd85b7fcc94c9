/*
 * Keeps at most one cutscene prefab alive. GetCartoon replaces any current one and starts a
 * coroutine that waits until the cutscene is hidden or destroyed. The coroutine then destroys it
 * and, if no scene is loaded yet but a save is, builds the first scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 过场漫画：按编号生成漫画预制体播放，漫画播完(自己隐藏)后销毁；
/// 新游戏的开场漫画播完时还没有场景，进入存档的第一个场景
/// </summary>
public class CartoonsManager : MonoBehaviour
{
    private static CartoonsManager _instance;

    public static CartoonsManager instance()
    {
        return _instance;
    }

    public List<GameObject> cartoons;   //漫画预制体，下标即编号

    GameObject curCartoon;

    void Awake()
    {
        _instance = this;
    }

    public void GetCartoon(int index)
    {
        // Destroying the old cutscene also ends its waiting coroutine, because Unity's == null is
        // true for a destroyed object. That coroutine then runs the scene check as well.
        if (curCartoon != null)
        {
            Destroy(curCartoon);
        }
        // index must be within cartoons, or the list indexer throws.
        curCartoon = Instantiate(cartoons[index], transform);
        curCartoon.SetActive(true);
        StartCoroutine(WaitCartoonEnd(curCartoon));
    }

    IEnumerator WaitCartoonEnd(GameObject cartoon)
    {
        yield return new WaitUntil(() => cartoon == null || !cartoon.activeSelf);
        if (cartoon != null)
        {
            Destroy(cartoon);
        }
        if (MainManager.instance().Scene == null && DataManager.Instance.save != null)
        {
            MainManager.instance().InitScene(true);
        }
    }
}

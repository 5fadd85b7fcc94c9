using Game.Util;
using UnityEngine;

public class StaircaseManager : MonoBehaviour
{
    public ConstPara.smallGame game;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    private void OnEnable()
    {
        PlayCandlePowers();
    }
    // Update is called once per frame
    void Update()
    {
        
    }
    public void PlayCandlePowers()
    {
        if (Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)game).ToString()))
        {
            transform.Find("CandlePowers").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("CandlePowers").gameObject.SetActive(false);
        }
    }
}

/*
 * Registers itself as the static instance on Awake and carries three public integer settings, with
 * YieldTime defaulting to 60 and YieldGold to 1.
 */
using DG.Tweening;
using UnityEngine;

public class NetherWorldManager : MonoBehaviour
{
    public int YieldTime = 60;
    public int YieldGold = 1;
    public int Money;

    private static NetherWorldManager _instance;
    public static NetherWorldManager instance()
    {
        return _instance;
    }
    private void Awake()
    {

        _instance = this;

    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void SY()
    {

    }
}

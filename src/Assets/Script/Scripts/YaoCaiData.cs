/*
 * Holds Tid, Ratio and Weight values; Start and Update are empty.
 */
using UnityEngine;

public class YaoCaiData : MonoBehaviour
{
    public string Tid;
    public int Ratio;
    public float Weight;

    void Start()
    {

    }
    void Update()
    {

    }
}

using UnityEngine;

public class Weight : MonoBehaviour
{
    public int kg;  //重量
    public ConstPara.BalanceType balanceType;//平衡区类型
    public Vector3 Wpos;//平衡块相对于区域中心的局部坐标

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

/*
 * Sets up one grid cell when it awakes. A cell whose snType is anything but none becomes
 * startAndEnd and is tagged "LineSN"; otherwise it becomes nor and is tagged "LineNor". Each side
 * whose bit is clear in passDir gets its block decoration enabled under blockShowRoot.
 */
using System;
using UnityEngine;

public class LianXianGrid : MonoBehaviour
{
    public int index;
    public int col;
    public int row;

    
    //通行方向，1->左边与此格子联通，依次下去，8则下边。表示可以通行的联通方向
    public enum PassDir {
        LeftDir = 0x1,
        RightDir = 0x2,
        UpDir = 0x4,
        DownDir = 0x8,
    }

    public enum Type {
        nor,
        startAndEnd
    }

    public enum SNType {
        none=-1,
        red=0,
        blue,
        yellow,
        green,
        purple
    }

    public SNType snType = SNType.none;
    public Transform blockShowRoot;

    public Type type;

    [EnumFlags]
    public ConstPara.mazeGrid passDir;
    // Start is called before the first frame update
    void Awake()
    {
        if (snType != SNType.none) {
            this.type = Type.startAndEnd;
        }
        else {
            this.type = Type.nor;
        }
        if (this.type == Type.nor) {
            this.gameObject.tag = "LineNor";
        }
        else if(this.type == Type.startAndEnd){
            this.gameObject.tag = "LineSN";
        }

        //增加方块装饰物
        if ((1 & (int)passDir) != 1) {
            blockShowRoot.Find("Block_L").gameObject.SetActive(true);
        }

        if ((2 & (int)passDir) != 2) {
            blockShowRoot.Find("Block_R").gameObject.SetActive(true);
        }

        if ((4 & (int)passDir) != 4) {
            blockShowRoot.Find("Block_U").gameObject.SetActive(true);
        }

        if ((8 & (int)passDir) != 8) {
            blockShowRoot.Find("Block_D").gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

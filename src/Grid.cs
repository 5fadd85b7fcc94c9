/*
 * Holds one puzzle cell's size and occupancy flags; its Update and OnMouseDown are empty.
 */
using UnityEngine;

public class Grid : MonoBehaviour {
    public float gridWidght; //格子的宽
    public float girdHeight; //格子的高
    public bool isHinder; //是否被障碍预制体占据
    public bool isEnd; //是否被电路终点预制体占据
    public bool isCross; //是否被电路交叉点预制体占据
    void Update () {

    }

    void OnMouseDown () {
    }
}

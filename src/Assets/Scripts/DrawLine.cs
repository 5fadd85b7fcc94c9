/*
 * Lets the player drag coloured lines across the grid of cells in the line-connecting puzzle, with
 * one LineRenderer per colour. Pressing on a cell tagged LineSN starts a line and replaces any
 * stored line of that colour in LianXianManager.lines. While the button is held, each cell under
 * the pointer that the manager reports as reachable from curGrid is appended. Moving back onto the
 * line's own cell trims the line, and entering a cell held by another stored line destroys that
 * line. Reaching the same colour's other endpoint, or releasing the button, calls DrawOver, which
 * keeps the line only if both ends were set and then runs the manager's win check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DrawLine : MonoBehaviour
{
    /// <summary>
    /// Renderer and Line component of the line being drawn; both are null between drags, and a
    /// non-null lineRenderer is what lets the held-button branch extend a line.
    /// </summary>
    private LineRenderer lineRenderer = null;
    private Line line=null;
    private Vector3 position;
    //记录渲染点的索引
    private int index;

    //记录渲染点的长度（也就是线路节点数量）
    private int LengthOfLineRenderer;
    public Material redMat;
    public Material blueMat;
    public Material yellowMat;
    public Material greenMat;
    public Material purpleMat;
    /// <summary>
    /// Cell indices of the starting and finishing endpoint of the current drag; -1 means not set,
    /// and DrawOver keeps the line only when neither is -1.
    /// </summary>
    private int startIndex = -1;
    private int endIndex = -1;
    /// <summary>
    /// Cell indices the current line passes through, in drawing order and parallel to the
    /// renderer's vertices; copied into the Line component when the line is kept.
    /// </summary>
    private List<int> containGrid;
    /// <summary>
    /// Colour name taken from the starting endpoint, used both to match the finishing endpoint and
    /// as the key into LianXianManager.lines.
    /// </summary>
    private string lineColor;

    [HideInInspector]
    public LianXianGrid curGrid;


    private void Awake() {
        containGrid = new List<int>();
    }

    /// <summary>
    /// Picks the material by the enum value's name, so a colour outside these five or an unassigned
    /// material leaves the renderer's default material; width 0.2 and 50 cap and corner vertices
    /// give a thick line with rounded ends and bends.
    /// </summary>
    private void LineParameterSetting(LianXianGrid.SNType type) {
        lineColor = type.ToString();
        switch (type.ToString()) {
            case "red":
                if (redMat != null)
                    lineRenderer.material = redMat;
                break;
            case "blue":
                if (blueMat != null)
                    lineRenderer.material = blueMat;
                break;
            case "yellow":
                if (yellowMat != null)
                    lineRenderer.material = yellowMat;
                break;
            case "green":
                if (greenMat != null)
                    lineRenderer.material = greenMat;
                break;
            case "purple":
                if (purpleMat != null)
                    lineRenderer.material = purpleMat;
                break;
        }
        lineRenderer.startWidth = 0.2f;
        lineRenderer.endWidth = 0.2f;
        lineRenderer.numCapVertices = 50;
        lineRenderer.numCornerVertices = 50;
        lineRenderer.generateLightingData = true;
    }

    void Update() {
        if (LianXianManager.instance().isGameOver)
            return;
        if (Input.GetMouseButton(0)) {
            
            if (Input.GetMouseButtonDown(0)) {
                Vector3 mousePos = Input.mousePosition;//获取鼠标坐标
                // ScreenToWorldPoint needs a distance from the camera, and the camera's absolute z
                // maps the pointer onto the z = 0 plane when the camera sits on the negative z
                // side.
                mousePos.z = Mathf.Abs(Camera.main.transform.position.z);
                //命中判定
                RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(mousePos), Vector2.zero, 1000);//射线判定是否击中
                // A raycast with a zero direction works as a point test that returns the collider
                // under the pointer.
                if (hit2D.collider != null) {//如果不为空
                    if (hit2D.collider.tag == "LineSN") {
                        //清除开始结束点已经存储的线路，重新绘制
                        var line = hit2D.collider.GetComponent<LianXianGrid>();
                        startIndex = line.index;
                        lineRenderer = new GameObject("Line"+line.snType.ToString()).AddComponent<LineRenderer>();//新建LineRenderer
                        lineRenderer.transform.SetParent(hit2D.transform.parent);
                        this.line = lineRenderer.gameObject.AddComponent<Line>();
                        this.line.lineR = lineRenderer;
                        LineParameterSetting(line.snType);
                        LengthOfLineRenderer++;
                        lineRenderer.positionCount = LengthOfLineRenderer;//点个数加1
                        // The vertex sits at the cell's centre, offset 0.1 toward negative z from
                        // the cell.
                        position = new Vector3(hit2D.transform.position.x, hit2D.transform.position.y, hit2D.transform.position.z-0.1f);//设置位置为鼠标的世界坐标
                        lineRenderer.SetPosition(index, position);//给顶点设置为此位置
                        index++;//序列加1
                        curGrid = line;
                        containGrid.Add(line.index);
                        // Only one line per colour is stored, so any older line of this colour is
                        // destroyed and its key removed first; Dictionary.Add would throw on an
                        // existing key.
                        if (LianXianManager.instance().lines.ContainsKey(line.snType.ToString())){
                            Destroy(LianXianManager.instance().lines[line.snType.ToString()].gameObject);
                            LianXianManager.instance().lines.Remove(line.snType.ToString());
                        }
                        LianXianManager.instance().lines.Add(line.snType.ToString(), this.line);
                    }
                }
            }
            // Also runs on the press frame, when the pointer is still on the start cell. That cell
            // either fails the reachability check or is already in containGrid and takes the trim
            // branch, so no duplicate vertex is added.
            if (lineRenderer != null) {
                Vector3 mousePos = Input.mousePosition;//获取鼠标坐标
                mousePos.z = Mathf.Abs(Camera.main.transform.position.z);
                //命中判定
                RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(mousePos), Vector2.zero, 1000);//射线判定是否击中
                if (hit2D.collider != null) {//如果不为空
                    if (hit2D.collider.tag=="LineNor" || hit2D.collider.tag == "LineSN") {
                        var hit3D = hit2D.collider.GetComponent<LianXianGrid>();
                        // Unreachable cells are ignored, and the early return skips the rest of
                        // this frame's Update.
                        if (!LianXianManager.instance().chargeGridIsCanReach(curGrid, hit3D))
                            return;
                        // Moving back onto a cell already in the line cuts off every later cell.
                        // With containGrid [3,4,5,6] and the pointer on 4, the match is at i = 1,
                        // then 5 and 6 are removed (i steps back after each RemoveAt), leaving
                        // [3,4] and two vertices. The local index shadows the field, which is why
                        // this.index is used.
                        if (containGrid.Contains(hit3D.index)) {
                            int index=-1;
                            for (int i = 0; i < containGrid.Count; i++) {
                                if (containGrid[i] == hit3D.index) {
                                    index = i;
                                }

                                if (i > index && index!=-1) {
                                    //删除节点
                                    LengthOfLineRenderer--;
                                    this.index--;
                                    containGrid.RemoveAt(i);
                                    lineRenderer.positionCount = LengthOfLineRenderer;
                                    i--;
                                }
                            }
                            curGrid = hit3D;
                            Debug.Log(curGrid.index);
                            return;
                        }
                        //清除起始结束点以外已经存储的线路数据
                        string removeKey = "null";
                        // A stored line through the target cell is destroyed when the cell is
                        // plain or is this colour's far endpoint. The key is removed only after
                        // the loop because changing a Dictionary while enumerating it throws;
                        // removeKey keeps the last match, and "null" means none.
                        foreach (KeyValuePair<string,Line> item in LianXianManager.instance().lines) {
                            foreach(int i in item.Value.containGrid) {
                                if (i == hit3D.index && (hit2D.collider.tag == "LineNor" || (hit3D.index != startIndex && hit3D.snType.ToString() == lineColor))) {
                                    Destroy(item.Value.gameObject);
                                    removeKey = item.Key;
                                    break;
                                }
                            }
                        }
                        if (removeKey != "null") {
                            LianXianManager.instance().lines.Remove(removeKey);
                        }

                        
                      
                        // Plain cells always extend the line. An endpoint extends it only when it
                        // is the other endpoint of the same colour, which also ends the drag. Any
                        // other endpoint adds no vertex.
                        if (hit2D.collider.tag == "LineNor") {

                            LengthOfLineRenderer++;
                            lineRenderer.positionCount = LengthOfLineRenderer;//点个数加1
                            position = new Vector3(hit2D.transform.position.x, hit2D.transform.position.y, hit2D.transform.position.z - 0.1f); ;//设置位置为鼠标的世界坐标
                            lineRenderer.SetPosition(index, position);//给顶点设置为此位置
                            index++;//序列加1
                            curGrid = hit3D;
                            containGrid.Add(hit3D.index);
                        }
                        else if (hit2D.collider.tag == "LineSN"&&hit3D.index!=startIndex&&hit3D.snType.ToString()==lineColor) {
                            //将line保存进manager

                            LengthOfLineRenderer++;
                            lineRenderer.positionCount = LengthOfLineRenderer;//点个数加1
                            position = new Vector3(hit2D.transform.position.x, hit2D.transform.position.y, hit2D.transform.position.z - 0.1f); ;//设置位置为鼠标的世界坐标
                            lineRenderer.SetPosition(index, position);//给顶点设置为此位置
                            index++;//序列加1
                            curGrid = hit3D;
                            containGrid.Add(hit3D.index);
                            endIndex = hit3D.index;
                            
                            // endIndex was set just above, so DrawOver keeps the line; it also
                            // clears lineRenderer, so moving with the button still held draws
                            // nothing until the next press.
                            DrawOver();
                        }


                    }
                }
            }
        }
        //只要鼠标按钮抬起时立即删除渲染对象，也就不存在重复渲染的问题了
        if (Input.GetMouseButtonUp(0) && lineRenderer != null) {
            DrawOver();
        }
    }

    /// <summary>
    /// Ends the drag. A line with both ends set gets its own copy of containGrid, because the list
    /// is cleared below, and is stored under its colour before the win check. Otherwise the
    /// unfinished line is destroyed and its colour key, which the press pointed at this line, is
    /// removed.
    /// </summary>
    private void DrawOver() {
        if (startIndex != -1 && endIndex != -1) {
            line.containGrid = new List<int>(containGrid);
            LianXianManager.instance().lines[lineColor] = line;
            //下面是点亮后播放的音效
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, "lightUp", false, 1);
            //判断是否赢了
            LianXianManager.instance().GameCharge();

        }
        else {
            //清除无效线
            Destroy(line.gameObject);
            LianXianManager.instance().lines.Remove(lineColor);
        }
        // Resets all drag state so the next press starts again from vertex 0 with no endpoints.
        line = null;
        lineRenderer = null;
        index = 0;
        LengthOfLineRenderer = 0;
        containGrid.Clear();
        startIndex = -1;
        endIndex = -1;
        lineColor = "";
    }
}

/*
 * Drives one sliding block on a grid board. The board is the shared cell array
 * InterchangeManager.MeshGridData. The block keeps its lowest-index cell in sliderRange and marks
 * the cells it covers as isHinder, so other blocks treat them as occupied. Start places the block
 * from the inspector value or, once the mini game is finished, from the PlayerPrefs position that
 * SliderMove saved. ChessBoard turns a local position into a cell, checks the board bounds and the
 * path, and updates sliderRange; SliderMove then tweens to that cell, marks it, updates
 * PlayerGrids and calls GameJudge. ResetGrid and SkipGrid move the block to its recorded start
 * cell or to EndRange.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
/// <summary>
/// StartRange and StartPos record where the block stood after Start, and ResetGrid returns it
/// there. EndRange is the target cell that SliderMove compares against. sliderWidght and
/// sliderHeight hold the offset from the first cell's position to the block's centre.
/// </summary>
public class Flagstone : MonoBehaviour
{
    /// <summary>
    /// Compared with InterchangeManager.FlagstoneID in FlagstoneSet to decide whether this block is
    /// shown.
    /// </summary>
    public string ToolID;
    /// <summary>
    /// 滑块宽度
    /// </summary>
    public int sliderW;
    /// <summary>
    /// 滑块高度
    /// </summary>
    public int sliderH;
    /// <summary>
    /// 起始位置
    /// </summary>
    private  Vector2 StartPos;
    /// <summary>
    /// 起始位置范围
    /// </summary>
    private Vector2 StartRange;
    /// <summary>
    /// 移动范围
    /// </summary>
    public Vector2 sliderRange;
    /// <summary>
    /// 最终位置错位级数
    /// </summary>
    private Vector2 EndPos;
    /// <summary>
    /// 最终位置范围
    /// </summary>
    public Vector2 EndRange;
    /// <summary>
    /// 滑块宽度长度
    /// </summary>
    private float sliderWidght;
    /// <summary>
    /// 滑块高度长度
    /// </summary>
    private float sliderHeight;
    /// <summary>
    /// 动画
    /// </summary>
    private Tweener moveAnim;
    // Use this for initialization
    void Start()
    {
        // If this scene's mini game is already finished, the collider is turned off and the last
        // position saved by SliderMove, keyed by sibling index, replaces the inspector cell. A
        // missing key reads as 0.
        if (Game.Util.Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)InterchangeManager.instance().firstPersonScene.sgid).ToString()))
        {
            this.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            sliderRange = new Vector2(PlayerPrefs.GetFloat(transform.GetSiblingIndex().ToString() + "FlagstoneX"), PlayerPrefs.GetFloat(transform.GetSiblingIndex().ToString() + "FlagstoneY"));
        }
        // This is half a cell per extra cell. With a cell width of 100 and sliderW 3 it gives 50 *
        // 2 = 100; a one-cell block gives 0, a case ChessBoard checks for.
        sliderWidght = InterchangeManager.instance().groovePre.GetComponent<Grid>().gridWidght / 2 * (sliderW - 1);
        sliderHeight = InterchangeManager.instance().groovePre.GetComponent<Grid>().girdHeight / 2 * (sliderH - 1);
        transform.localPosition = GridTransform(sliderRange.x, sliderRange.y);
        // ChessBoard returns false when the placed block falls outside the board or its path is
        // blocked, and SliderChess then pulls it back inside. Otherwise the cells are marked here
        // and the start is recorded.
        if (!ChessBoard(transform.localPosition))
        {
            SliderChess();
        }
        else
        {
            HinderGrid(sliderRange.x, sliderRange.y);
            StartRange = sliderRange;
            StartPos = transform.localPosition;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 滑块初始化
    /// </summary>
    private void Init()
    {
        // Sizes the RectTransform to sliderW by sliderH cells. Any positive z rotation swaps the
        // new collider's width and height, and the collider is left disabled.
        float widght = InterchangeManager.instance().groovePre.GetComponent<Grid>().gridWidght * sliderW;
        float height = InterchangeManager.instance().groovePre.GetComponent<Grid>().girdHeight * sliderH;
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(widght, height);
        if (gameObject.GetComponent<BoxCollider2D>() == null)
        {
            gameObject.AddComponent<BoxCollider2D>();
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
            if (transform.localRotation.eulerAngles.z > 0)
            {
                gameObject.GetComponent<BoxCollider2D>().size = new Vector2(height, widght);
            }
            else
            {
                gameObject.GetComponent<BoxCollider2D>().size = new Vector2(widght, height);
            }
        }
        else
        {
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
            gameObject.GetComponent<BoxCollider2D>().size = new Vector2(widght, height);
        }
    }
    /// <summary>
    /// 网络坐标转世界坐标
    /// </summary>
    /// <param name="row">数组0下标</param>
    /// <param name="column">数组1下标</param>
    /// <returns></returns>
    public Vector2 GridTransform(float row, float column)
    {
        // The manager's position for the first cell is shifted by the centring offset, so a 2-by-1
        // block with 100-wide cells sits 50 to the right of that cell.
        var position = InterchangeManager.instance().GridTransform(row, column);
        var x = sliderWidght + position.x;
        var y = sliderHeight + position.y;

        return new Vector2(x, y);
    }
    /// <summary>
    /// 移动动画
    /// </summary>
    public void SliderMove()
    {
        // Kills any running move first, so two tweens never drive the transform at once.
        if (moveAnim != null)
        {
            moveAnim.Kill();
            moveAnim = null;
        }
        // The check by child name keeps the effect from starting again while an object of that
        // name is still under this transform.
        if (transform.Find("moveSmallStoneBoard") == null)
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "moveSmallStoneBoard");
        }
        // sliderRange has already been updated by ChessBoard, so the tween snaps to the accepted
        // cell in 0.1 seconds.
        moveAnim = transform.DOLocalMove(GridTransform(sliderRange.x, sliderRange.y), 0.1f).OnComplete(() =>
        {
            // Occupancy is re-marked only after the tween completes; ChessBoard has already
            // cleared the old cells.
            HinderGrid(sliderRange.x, sliderRange.y);
            var end = new Vector2(sliderRange.x, sliderRange.y);
            sliderRange = end;
            // PlayerGrids holds the EndRange of each block now on its target. The value is added
            // at most once and removed when the block leaves the target, and GameJudge then reads
            // it.
            if (end == EndRange)
            {
                if (!InterchangeManager.instance().PlayerGrids.Contains(EndRange))
                {
                    InterchangeManager.instance().PlayerGrids.Add(EndRange);
                }
            }
            else
            {
                if (InterchangeManager.instance().PlayerGrids.Contains(EndRange))
                {
                    InterchangeManager.instance().PlayerGrids.Remove(EndRange);
                }
            }
            InterchangeManager.instance().GameJudge();
            // The keys use the sibling index, so reordering the board's children changes which
            // saved position each block loads.
            PlayerPrefs.SetFloat(transform.GetSiblingIndex().ToString() + "FlagstoneX", sliderRange.x);
            PlayerPrefs.SetFloat(transform.GetSiblingIndex().ToString() + "FlagstoneY", sliderRange.y);
        });
    }

    /// <summary>
    /// 判断棋盘
    /// </summary>
    /// <returns></returns>
    public bool ChessBoard(Vector3 localPosition)
    {
        float x_range;
        float y_range;
        // Subtracting (size - 1) / 2 cells undoes the centring that GridTransform adds. For
        // sliderW 3 the grid x is lowered by 1.
        var start = InterchangeManager.instance().V3OFGrid(localPosition);
        if (sliderWidght == 0)
        {
            x_range = start.x;
        }
        else
        {
            x_range = start.x - sliderWidght / InterchangeManager.instance().groovePre.GetComponent<Grid>().gridWidght;
        }
        if (sliderHeight == 0)
        {
            y_range = start.y;
        }
        else
        {
            y_range = start.y - sliderHeight / InterchangeManager.instance().groovePre.GetComponent<Grid>().girdHeight;
        }
        var newPos = new Vector2(x_range, y_range);
        // Bounds are checked on the unrounded values; the block must fit entirely inside
        // meshRange.
        if (x_range + sliderW <= InterchangeManager.instance().meshRange.widght &&
            y_range + sliderH <= InterchangeManager.instance().meshRange.height &&
           x_range >= 0 && y_range >= 0)
        {
            //sliderRange里面的数据还是上一次的占格
            if (sliderRange != newPos)
            {
                //占格取消
                cancelGrid(sliderRange.x, sliderRange.y);
                //判断占格
                if (!isHinderGrid2(newPos))
                {
                    //进行小数点判断，如果是大于0.5f就往大里进。否则就往小里进
                    sliderRange = new Vector2(Mathf.RoundToInt(x_range), Mathf.RoundToInt(y_range));
                    // Mathf.RoundToInt sends exact halves to the even integer, so 2.5 becomes 2
                    // and 3.5 becomes 4.
                    return true;
                }
                else
                {
                    // The block's own cells were cleared by cancelGrid before isHinderGrid2 ran,
                    // because its sweep starts at the current cells. Without that the block would
                    // block itself.
                    return false;
                }
            }
            else
            {
                // An unchanged cell is accepted without any path check.
                return true;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 滑块超出棋盘时修正到棋盘内
    /// </summary>
    public void SliderChess()
    {
        // Only the far edges are clamped. With a width of 6, sliderW 2 and x 5, x becomes 4.
        var x_range = 0f;
        var y_range = 0f;
        if (sliderRange.x + sliderW > InterchangeManager.instance().meshRange.widght)
        {
            x_range = InterchangeManager.instance().meshRange.widght - sliderW;
            sliderRange.x = x_range;
        }
        else
        {
            x_range = sliderRange.x;
        }

        if (sliderRange.y + sliderH > InterchangeManager.instance().meshRange.height)
        {
            y_range = InterchangeManager.instance().meshRange.height - sliderH;
            sliderRange.y = y_range;
        }
        else
        {
            y_range = sliderRange.y;
        }
        // After clamping, the block is placed, its cells are marked, and this position becomes the
        // start that ResetGrid returns to.
        transform.localPosition = GridTransform(x_range, y_range);
        HinderGrid(x_range, y_range);
        StartRange = new Vector2(x_range, y_range);
        StartPos = transform.localPosition;
    }

    /// <summary>
    /// Marks every cell of the sliderW by sliderH footprint, with float coordinates truncated.
    /// Cells flagged isEnd are skipped and keep their state.
    /// </summary>
    public void HinderGrid(float widght, float Height)
    {
        for (int i = (int)widght; i < (int)widght + sliderW; i++)
        {
            for (int j = (int)Height; j < (int)Height + sliderH; j++)
            {
                if (!InterchangeManager.instance().MeshGridData[i, j].isEnd)
                {
                    InterchangeManager.instance().MeshGridData[i, j].isHinder = true;
                }
            }
        }
    }
    /// <summary>
    /// Clears isHinder on the whole footprint, including isEnd cells.
    /// </summary>
    public void cancelGrid(float widght, float Height)
    {
        for (int i = (int)widght; i < (int)widght + sliderW; i++)
        {
            for (int j = (int)Height; j < (int)Height + sliderH; j++)
            {
                InterchangeManager.instance().MeshGridData[i, j].isHinder = false;
            }
        }
    }

    /// <summary>
    /// 滑块还原初始化
    /// </summary>
    public void ResetGrid()
    {
        cancelGrid(sliderRange.x, sliderRange.y);
        transform.localPosition = StartPos;
        StartCoroutine(ResetGridEnd(StartRange));
    }
    /// <summary>
    /// For 0.1 seconds, the same as SliderMove's tween, the old cells are clear, the new ones are
    /// unmarked and sliderRange still holds the old cell.
    /// </summary>
    IEnumerator ResetGridEnd(Vector2 Range)
    {
        yield return new WaitForSeconds(0.1f);
        HinderGrid(Range.x, Range.y);
        sliderRange = Range;
    }
    /// <summary>
    /// Moves straight to EndRange. It does not add to PlayerGrids or call GameJudge.
    /// </summary>
    public void SkipGrid()
    {
        cancelGrid(sliderRange.x, sliderRange.y);
        transform.localPosition = GridTransform(EndRange.x, EndRange.y);
        StartCoroutine(ResetGridEnd(EndRange));
    }
    /// <summary>
    /// Checks only one direction: x wins over y, and a target equal to sliderRange returns false.
    /// </summary>
    public bool isHinderGrid(Vector2 Range)
    {
        //用取余运算判断x或y轴移动方向
        var x = MainManager.instance().FloatOfIndex(Range.x,1);
        var y = MainManager.instance().FloatOfIndex(Range.y, 1);
        if (x > sliderRange.x)//向右侧移动
        {
            //(x方向移动时)即让横轴方向向右移动自身宽度,检测是否有占位点
            for (int i = (int)sliderRange.x; i <= sliderRange.x + sliderW; i++)
            {
                for (int j = (int)sliderRange.y; j < sliderRange.y + sliderH; j++)
                {
                    if (i >= InterchangeManager.instance().meshRange.widght)
                    {
                        return true;
                    }
                    if (InterchangeManager.instance().MeshGridData[i, j].isHinder)
                    {
                        return true;
                    }
                }
            }
        }
        else if (x < sliderRange.x)//向左侧移动
        {
            // Moving left checks only the column just left of the block; at column 0 the move
            // counts as blocked.
            for (int i = (int)sliderRange.y; i < sliderRange.y + sliderH; i++)
            {
                if ((int)sliderRange.x - 1 < 0)
                {
                    return true;
                }
                if (InterchangeManager.instance().MeshGridData[(int)sliderRange.x - 1, i].isHinder)
                {
                    return true;
                }
            }
        }
        else if (y < sliderRange.y)//纵轴向下方移动
        {
            for (int i = (int)sliderRange.x; i < sliderRange.x + sliderW; i++)
            {
                // Scans rows from the target row up through the block's top row.
                for (int j = (int)Range.y; j < sliderRange.y + sliderH; j++)
                {
                    if (InterchangeManager.instance().MeshGridData[i, j].isHinder)
                    {
                        return true;
                    }
                }
            }
        }
        else if (y > sliderRange.y)//向上方移动
        {
            for (int i = (int)sliderRange.x; i < sliderRange.x + sliderW; i++)
            {
                // Moving up checks only the row just above the block.
                if ((int)sliderRange.y + sliderH >= InterchangeManager.instance().meshRange.height)
                {
                    return true;
                }
                if (InterchangeManager.instance().MeshGridData[i, (int)sliderRange.y + sliderH].isHinder)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Unlike isHinderGrid, checks x and y independently and sweeps the whole path to the target,
    /// including the block's own cells.
    /// </summary>
    public bool isHinderGrid2(Vector2 sliderPos)
    {
        //用取余运算判断x或y轴移动方向
        var x = MainManager.instance().FloatOfIndex(sliderPos.x, 1);
        var y = MainManager.instance().FloatOfIndex(sliderPos.y, 1);
        if (x > sliderRange.x)
        {
            // If x is 3.4 with sliderRange.x 1 and sliderW 2, CeilToInt gives 4 and columns 1 to 5
            // are checked. Column 5 must lie inside the width.
            for (int i = (int)sliderRange.x; i <= Mathf.CeilToInt(x) + sliderW - 1; i++)
            {
                for (int j = (int)sliderRange.y; j < sliderRange.y + sliderH; j++)
                {
                    if (i >= InterchangeManager.instance().meshRange.widght)
                    {
                        return true;
                    }
                    if (InterchangeManager.instance().MeshGridData[i, j].isHinder)
                    {
                        return true;
                    }
                }
            }
        }
        else if (x < sliderRange.x)
        {
            // Walks down to FloorToInt(x); a negative column counts as blocked.
            for (int i = (int)sliderRange.x; i >= Mathf.FloorToInt(x); i--)
            {

                for (int j = (int)sliderRange.y; j < sliderRange.y + sliderH; j++)
                {
                    if (i < 0)
                    {
                        return true;
                    }
                    if (InterchangeManager.instance().MeshGridData[i, j].isHinder)
                    {
                        return true;
                    }
                }
            }
        }

        // The vertical sweep uses the current columns from sliderRange.x, not the target ones, and
        // indexes MeshGridData as [column, row].
        if (y < sliderRange.y)
        {
            for (int i = (int)sliderRange.y; i >= Mathf.FloorToInt(y); i--)
            {
                for (int j = (int)sliderRange.x; j < sliderRange.x + sliderW; j++)
                {
                    if (i < 0)
                    {
                        return true;
                    }
                    if (InterchangeManager.instance().MeshGridData[j, i].isHinder)
                    {
                        return true;
                    }
                }
            }
        }
        else if (y > sliderRange.y)
        {
            // As in the rightward case, the sweep reaches CeilToInt(y) plus the block's height
            // minus one.
            for (int i = (int)sliderRange.y; i <= Mathf.CeilToInt(y) + sliderH - 1; i++)
            {

                for (int j = (int)sliderRange.x; j < sliderRange.x + sliderW; j++)
                {
                    if (i >= InterchangeManager.instance().meshRange.height)
                    {
                        return true;
                    }
                    if (InterchangeManager.instance().MeshGridData[j, i].isHinder)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    public void EndRangeGroove()
    {
        // Shows the block's sprite, tinted red, on the target cell. Only the EndRange cell is
        // checked for null.
        EndPos = GridTransform(EndRange.x, EndRange.y);
       if ( InterchangeManager.instance().MeshGridData[(int)EndRange.x, (int)EndRange.y] != null)
        {
            InterchangeManager.instance().MeshGridData[(int)EndRange.x, (int)EndRange.y].GetComponent<SpriteRenderer>().sprite = transform.GetComponent<SpriteRenderer>().sprite;
            InterchangeManager.instance().MeshGridData[(int)EndRange.x, (int)EndRange.y].GetComponent<SpriteRenderer>().enabled = true;
            InterchangeManager.instance().MeshGridData[(int)EndRange.x, (int)EndRange.y].GetComponent<SpriteRenderer>().color = Color.red;
        }
    }
    //根据播报判断道具显示
    public void FlagstoneSet()
    {
        // An empty FlagstoneID list leaves the active state unchanged. Otherwise blocks whose
        // ToolID is listed are hidden and the rest are shown.
        if (InterchangeManager.instance().FlagstoneID.Count > 0)
        {
            if (InterchangeManager.instance().FlagstoneID.Contains(ToolID))
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.SetActive(true);
            }
        }
    }
}

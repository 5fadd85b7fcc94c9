/*
 * Moves a sliding block (the skater) over SkatingManager's cell grid, where it covers sliderW by
 * sliderH cells starting at its origin cell sliderRange. While it rests, its cells are flagged
 * isHinder in MeshGridData so they count as obstacles; cancelGrid clears them before each move and
 * HinderGrid sets them again at the destination. SkatingPlayerXMove or SkatingPlayerYMove slides
 * sliderRange to the last free cell in one direction and sets MoveTime and the shared ismove flag.
 * SliderMove then tweens the transform to whatever those left, re-occupies the cells and advances
 * the level (Customs) when the level's end cell is reached.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏控制
/// </summary>
public class Skater : MonoBehaviour
{
    //goove 宽 高
    public int sliderW;
    /// <summary>
    /// Block size in cells; HinderGrid and cancelGrid cover sliderW columns by sliderH rows from
    /// the origin.
    /// </summary>
    public int sliderH;
    //开始位置
    private Vector2 StartPos = new Vector2();
    /// <summary>
    /// Origin cell of the block, its lowest x and y grid indices; kept as floats, but the move
    /// methods set whole numbers.
    /// </summary>
    public Vector2 sliderRange = new Vector2();
    //结束位置
    public Vector2 EndPos = new Vector2();

    /// <summary>
    /// Panel-space offset from the origin cell to the block's centre, half a cell per extra cell:
    /// sliderW 3 gives one full cell width. GridTransform adds it and ChessBoard takes it back out.
    /// </summary>
    private float sliderWidght;
    private float sliderHeight;

    private bool isend = false;
    /// <summary>
    /// Cells travelled by the pending slide; SliderMove uses it for the tween time and resets it to
    /// 0.
    /// </summary>
    private float MoveTime = 0;
    /// <summary>
    /// Seconds per cell: 5 cells times 0.2 gives a 1 second slide.
    /// </summary>
    public float moveIndex = 0.2f;
    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        //修改动画
        transform.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = null;
        //初始位置旋转
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
        //设置起始位置
        sliderRange = SkatingManager.instance().StartRange[SkatingManager.instance().Customs];
        //标记障碍物
        sliderWidght = SkatingManager.instance().groovePre.GetComponent<Grid>().gridWidght / 2 * (sliderW - 1);
        sliderHeight = SkatingManager.instance().groovePre.GetComponent<Grid>().girdHeight / 2 * (sliderH - 1);
        // Places the block at the level's start cell; ChessBoard then converts that position back
        // to cells to check that the block fits.
        transform.localPosition = GridTransform(sliderRange.x, sliderRange.y);
        // An out-of-bounds start is clamped by SliderChess, which also occupies the cells;
        // otherwise the cells are occupied here.
        if (!ChessBoard(transform.localPosition))
        {
            SliderChess();
        }
        else
        {
            HinderGrid(sliderRange.x, sliderRange.y);
            StartPos = transform.localPosition;
        }
    }
    /// <summary>
    /// 滑块是否超出棋盘
    /// </summary>
    public void SliderChess()
    {
        // Shifts the origin so the block ends at the grid edge, for example width 10, sliderW 3
        // and x 8 give x 7; coordinates already inside are kept.
        float widght = 0;
        float Height = 0;
        //超出棋盘需要重置goove坐标值
        if (sliderRange.x + sliderW > SkatingManager.instance().meshRange.widght)
        {
            widght = SkatingManager.instance().meshRange.widght - sliderW;
            sliderRange.x = widght;
        }
        else
        {
            widght = sliderRange.x;
        }
        if (sliderRange.y + sliderH > SkatingManager.instance().meshRange.height)
        {
            Height = SkatingManager.instance().meshRange.height - sliderH;

            sliderRange.y = Height;
        }
        else
        {
            Height = sliderRange.y;
        }
        transform.localPosition = GridTransform(widght, Height);
        // After the cells are occupied, the clamped origin is written back to the level's
        // StartRange so ResetGrid later returns to this in-bounds cell.
        HinderGrid(widght, Height);
        //标记开始位置
        SkatingManager.instance().StartRange[SkatingManager.instance().Customs] = new Vector2(widght, Height);
        StartPos = transform.localPosition;
    }
    /// <summary>
    /// 添加是否障碍物正面
    /// </summary>
    /// <param name="widght"></param>
    /// <param name="Height"></param>
    public void HinderGrid(float widght, float Height)
    {
        // Flags every cell of the block, truncating the origin to ints; cells marked isEnd are
        // left unflagged, so this never turns the goal into an obstacle.
        for (int i = (int)widght; i < (int)widght + sliderW; i++)
        {
            for (int j = (int)Height; j < (int)Height + sliderH; j++)
            {
                if (!SkatingManager.instance().MeshGridData[i, j].isEnd)
                {
                    SkatingManager.instance().MeshGridData[i, j].isHinder = true;
                }
            }
        }
    }
    /// <summary>
    /// 格子坐标转换Panel的位置
    /// </summary>
    /// <param name="row">行数</param>
    /// <param name="column">列数</param>
    /// <returns></returns>
    public Vector2 GridTransform(float row, float column)
    {
        // The manager's panel position of the origin cell plus the centre offset; ChessBoard does
        // the reverse conversion.
        Vector2 value = SkatingManager.instance().GridTransform(row, column);
        float widght = sliderWidght + value.x;
        float Height = sliderHeight + value.y;
        return new Vector2(widght, Height);
    }
    /// <summary>
    /// 格子判断
    /// </summary>
    /// <returns></returns>
    public bool ChessBoard(Vector3 localPosition)
    {
        float widght;
        float Height;
        //滑块原点坐标
        Vector2 value = SkatingManager.instance().V3OFGrid(localPosition);
        // Subtracting the centre offset in cell units, (sliderW - 1) / 2, turns the block's centre
        // back into its origin cell; for sliderW 3 that is value.x - 1.
        if (sliderWidght == 0)
        {
            widght = value.x;
        }
        else
        {
            widght = value.x - (sliderWidght / SkatingManager.instance().groovePre.GetComponent<Grid>().gridWidght);
        }
        if (sliderHeight == 0)
        {
            Height = value.y;
        }
        else
        {
            Height = value.y - (sliderHeight / SkatingManager.instance().groovePre.GetComponent<Grid>().girdHeight);
        }
        // The block fits when its origin is non-negative and origin plus size stays within
        // meshRange; otherwise the method returns false without touching the grid.
        Vector2 range = new Vector2(widght, Height);
        //滑块是否在正面格子内
        if (widght + sliderW <= SkatingManager.instance().meshRange.widght && Height + sliderH <= SkatingManager.instance().meshRange.height && widght >= 0 && Height >= 0)
        {
            // When the origin changed, the old cells are cleared first so isHinderGrid doesn't see
            // the block's own cells, and the new origin is stored, rounded to whole cells, only
            // when the path is free. An unchanged origin is accepted as it is.
            if (sliderRange != range)
            {
                cancelGrid(sliderRange.x, sliderRange.y);
                if (!isHinderGrid(range))
                {
                    sliderRange = new Vector2(Mathf.RoundToInt(widght), Mathf.RoundToInt(Height));
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    ///取消格子阻塞
    /// </summary>
    /// <param name="widght">行</param>
    /// <param name="Height">列</param>
    public void cancelGrid(float widght, float Height)
    {
        for (int i = (int)widght; i < (int)widght + sliderW; i++)
        {
            for (int j = (int)Height; j < (int)Height + sliderH; j++)
            {
                SkatingManager.instance().MeshGridData[i, j].isHinder = false;
            }
        }
    }
    /// <summary>
    /// 标记是否有障碍物
    /// </summary>
    public bool isHinderGrid(Vector2 Range)
    {
        // Only one direction is checked, in the order larger x, smaller x, smaller y, larger y,
        // found by comparing the target with the current origin; a diagonal target is judged by
        // its x alone.
        float x = MainManager.instance().FloatOfIndex(Range.x);
        float y = MainManager.instance().FloatOfIndex(Range.y);
        if (x > sliderRange.x)
        {
            // Scans the block's own columns plus the next one to the right (origin through origin
            // + sliderW), which relies on cancelGrid having cleared the block's own cells first,
            // as ChessBoard does.
            for (int i = (int)sliderRange.x; i <= sliderRange.x + sliderW; i++)
            {
                for (int j = (int)sliderRange.y; j < sliderRange.y + sliderH; j++)
                {
                    if (SkatingManager.instance().MeshGridData[i, j].isHinder)
                    {
                        return true;
                    }
                }
            }
        }
        else if (x < sliderRange.x)
        {
            // Checks just the one column left of the block, across its height.
            for (int i = (int)sliderRange.y; i < sliderRange.y + sliderH; i++)
            {
                if (SkatingManager.instance().MeshGridData[(int)sliderRange.x - 1, i].isHinder)
                {
                    return true;
                }
            }
        }
        else if (y < sliderRange.y)
        {
            for (int i = (int)sliderRange.x; i < sliderRange.x + sliderW; i++)
            {
                // Scans from the target row up through the block's top row.
                for (int j = (int)Range.y; j < sliderRange.y + sliderH; j++)
                {
                    if (SkatingManager.instance().MeshGridData[i, j].isHinder)
                    {
                        return true;
                    }
                }
            }
        }
        else if (y > sliderRange.y)
        {
            for (int i = (int)sliderRange.x; i < sliderRange.x + sliderW; i++)
            {
                // Checks just the one row above the block, at origin + sliderH.
                if (SkatingManager.instance().MeshGridData[i, (int)sliderRange.y + sliderH].isHinder)
                {
                    return true;
                }
            }
        }
        // Target equals the current origin, so nothing blocks.
        return false;
    }

    /// <summary>
    /// 重置网格
    /// </summary>
    public void ResetGrid()
    {
        // Clears the current cells, restores the idle animation and the facing set in Init, and
        // puts the block back at the level's start position.
        cancelGrid(sliderRange.x, sliderRange.y);
        transform.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = null;
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
        transform.localPosition = GridTransform(SkatingManager.instance().StartRange[SkatingManager.instance().Customs].x, SkatingManager.instance().StartRange[SkatingManager.instance().Customs].y);
        // sliderRange and the cell flags are updated 0.1 s later in ResetGridEnd; until then
        // sliderRange still holds the old origin while none of the block's cells are flagged.
        StartCoroutine(ResetGridEnd(SkatingManager.instance().StartRange[SkatingManager.instance().Customs]));
    }
    /// <summary>
    /// Shared by ResetGrid and SkipGrid: after the delay, flags the cells at the given origin and
    /// makes it the current origin.
    /// </summary>
    private IEnumerator ResetGridEnd(Vector2 Range)
    {
        yield return new WaitForSeconds(0.1f);

        HinderGrid(Range.x, Range.y);

        sliderRange = Range;
    }
    /// <summary>
    /// 跳关
    /// </summary>
    public void SkipGrid()
    {
        // Jumps straight to the public panel position EndPos and takes the level's EndRange as the
        // origin after the delay; HinderGrid leaves isEnd cells unflagged there.
        cancelGrid(sliderRange.x, sliderRange.y);
        transform.localPosition = EndPos;
        StartCoroutine(ResetGridEnd(SkatingManager.instance().EndRange[SkatingManager.instance().Customs]));
    }
    /// <summary>
    /// 玩家移动
    /// </summary>
    public void SliderMove()
    {
        // Plays the slide sound only when no child named sliderIce is found under this transform.
        if (transform.Find("sliderIce") == null)
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "sliderIce");
        }
        transform.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "yidong";
        // Initialize(true) re-sets up the skeleton so the new AnimationName takes effect.
        transform.GetComponent<Spine.Unity.SkeletonAnimation>().Initialize(true);
        // Tween length is cells travelled times moveIndex, for example 5 * 0.2 = 1 s; a MoveTime
        // of 0 gives a zero-length tween.
        transform.DOLocalMove(GridTransform(sliderRange.x, sliderRange.y), MoveTime * moveIndex).OnComplete(() =>
         {
             // Completion resets MoveTime and clears ismove so the next XMove or YMove call sets
             // timing and facing again, then flags the destination cells.
             MoveTime = 0;
             if (transform.Find("coliderTruck") == null)
             {
                 AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "coliderTruck");
             }
             SkatingManager.instance().ismove = false;
             HinderGrid(sliderRange.x, sliderRange.y);
             transform.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = null;
             // On reaching the level's EndRange, level 0 advances Customs, loads the second
             // obstacle set and the end groove, and level 1 calls PlayEnd; both trigger
             // interactive point 245, and any other level does nothing.
             if (sliderRange == SkatingManager.instance().EndRange[SkatingManager.instance().Customs])
             {

                 switch (SkatingManager.instance().Customs)
                 {
                     case 0:
                         SkatingManager.instance().Customs++;
                         SkatingManager.instance().InprofadObstacle(SkatingManager.instance().Obstacles_Two);
                         SkatingManager.instance().EndRangeGroove();
                         MainManager.instance().additiveTriggerInteractivePoint("245");
                         Debug.Log("到达第一关终点");
                         break;
                     case 1:
                         SkatingManager.instance().PlayEnd();
                         MainManager.instance().additiveTriggerInteractivePoint("245");
                         Debug.Log("返回起点");
                         break;
                     default:
                         break;
                 }
             }
         });
    }
    /// <summary>
    /// Positive X slides right, negative slides left, and zero does nothing. The loop walks cells
    /// along the origin row and stops just before the first flagged cell or at the grid edge; only
    /// the origin row is tested.
    /// </summary>
    public void SkatingPlayerXMove(float X)
    {
        if (X > 0)
        {
            for (int i = (int)sliderRange.x + 1; i < SkatingManager.instance().meshRange.widght; i++)
            {
                if (SkatingManager.instance().MeshGridData[i, (int)sliderRange.y].isHinder)
                {
                    // ismove, shared in SkatingManager, lets MoveTime and facing be set only when
                    // no slide is pending; the origin is updated either way.
                    if (!SkatingManager.instance().ismove)
                    {
                        // For origin x 2 and a flagged cell at 5: MoveTime = 5 - 1 - 2 = 2 and the
                        // new origin is 4.
                        MoveTime = i - 1 - sliderRange.x;
                        SkatingManager.instance().ismove = true;
                        // Facing: z 90 for right, -90 for left, 0 for smaller y, 180 for larger y.
                        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    }
                    // cancelGrid has to run with the old origin before it is replaced, or the old
                    // cells would stay flagged.
                    cancelGrid(sliderRange.x, sliderRange.y);
                    sliderRange = new Vector2(i - 1, (int)sliderRange.y);
                    break;
                }
                // With no obstacle the last column is reached: width 8 from x 2 gives MoveTime 5
                // and x 7. The loop ends there, so no break is needed.
                if (i + 1 > SkatingManager.instance().meshRange.widght - 1)
                {
                    if (!SkatingManager.instance().ismove)
                    {
                        MoveTime = SkatingManager.instance().meshRange.widght - 1 - sliderRange.x;
                        SkatingManager.instance().ismove = true;
                        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    }
                    cancelGrid(sliderRange.x, sliderRange.y);
                    sliderRange = new Vector2(SkatingManager.instance().meshRange.widght - 1, (int)sliderRange.y);
                }
            }
        }
        else if (X < 0)
        {
            // Mirror of the right slide: stops one cell past the first flag, for example x 6 with
            // a flag at 2 gives x 3 and MoveTime 3, or else at column 0.
            for (int i = (int)sliderRange.x - 1; i >= 0; i--)
            {

                if (SkatingManager.instance().MeshGridData[i, (int)sliderRange.y].isHinder)
                {
                    if (!SkatingManager.instance().ismove)
                    {
                        MoveTime = sliderRange.x - (i + 1);
                        SkatingManager.instance().ismove = true;
                        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                    }
                    cancelGrid(sliderRange.x, sliderRange.y);
                    sliderRange = new Vector2(i + 1, (int)sliderRange.y);
                    break;
                }
                // i is 0 here, so the block goes to column 0 and MoveTime equals the old x.
                if (i - 1 < 0)
                {
                    if (!SkatingManager.instance().ismove)
                    {
                        MoveTime = sliderRange.x;
                        SkatingManager.instance().ismove = true;
                        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                    }
                    cancelGrid(sliderRange.x, sliderRange.y);
                    sliderRange = new Vector2(0, (int)sliderRange.y);
                }
            }
        }
    }
    /// <summary>
    /// Same scheme as SkatingPlayerXMove along the origin column: negative Y moves toward smaller
    /// row indices, positive toward larger ones.
    /// </summary>
    public void SkatingPlayerYMove(float Y)
    {
        if (Y < 0)
        {
            for (int i = (int)sliderRange.y - 1; i >= 0; i--)
            {
                if (SkatingManager.instance().MeshGridData[(int)sliderRange.x, i].isHinder)
                {
                    if (!SkatingManager.instance().ismove)
                    {
                        MoveTime = sliderRange.y - (i + 1);
                        SkatingManager.instance().ismove = true;
                        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    }
                    cancelGrid(sliderRange.x, sliderRange.y);
                    sliderRange = new Vector2((int)sliderRange.x, i + 1);
                    break;
                }
                // Reached row 0 without finding a flag, so MoveTime is the old y.
                if (i - 1 < 0)
                {
                    if (!SkatingManager.instance().ismove)
                    {
                        MoveTime = sliderRange.y;
                        SkatingManager.instance().ismove = true;
                        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    }
                    cancelGrid(sliderRange.x, sliderRange.y);
                    sliderRange = new Vector2((int)sliderRange.x, 0);
                }
            }
        }
        else if (Y > 0)
        {
            for (int i = (int)sliderRange.y + 1; i < SkatingManager.instance().meshRange.height; i++)
            {
                if (SkatingManager.instance().MeshGridData[(int)sliderRange.x, i].isHinder)
                {
                    if (!SkatingManager.instance().ismove)
                    {
                        MoveTime = i - 1 - sliderRange.y;
                        SkatingManager.instance().ismove = true;
                        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                    }
                    cancelGrid(sliderRange.x, sliderRange.y);
                    sliderRange = new Vector2((int)sliderRange.x, i - 1);
                    break;
                }
                // Reached the top row, meshRange.height - 1, without finding a flag.
                if (i + 1 > SkatingManager.instance().meshRange.height - 1)
                {
                    if (!SkatingManager.instance().ismove)
                    {
                        MoveTime = SkatingManager.instance().meshRange.height - 1 - sliderRange.y;
                        SkatingManager.instance().ismove = true;
                        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                    }
                    cancelGrid(sliderRange.x, sliderRange.y);
                    sliderRange = new Vector2((int)sliderRange.x, SkatingManager.instance().meshRange.height - 1);
                }
            }
        }
    }
    /// <summary>
    /// 玩家格子移动 废除
    /// </summary>
    /// <param name="localPosition"></param>
    public void SkatingPlayerMove(Vector3 localPosition)
    {
        //滑块格子原点
        float widght;
        // Position-based variant: derives the target origin the way ChessBoard does, then, if the
        // target is in bounds, slides along the first axis that differs, in the same order as
        // isHinderGrid, to the cell before the first flag. It sets no MoveTime, facing or ismove
        // and doesn't flag the destination.
        float Height;
        //滑块原点坐标
        Vector2 value = SkatingManager.instance().V3OFGrid(localPosition);
        if (sliderWidght == 0)
        {
            widght = value.x;
        }
        else
        {
            widght = value.x - (sliderWidght / SkatingManager.instance().groovePre.GetComponent<Grid>().gridWidght);
        }
        if (sliderHeight == 0)
        {
            Height = value.y;
        }
        else
        {
            Height = value.y - (sliderHeight / SkatingManager.instance().groovePre.GetComponent<Grid>().girdHeight);
        }
        Vector2 range = new Vector2(widght, Height);

        if (widght + sliderW <= SkatingManager.instance().meshRange.widght && Height + sliderH <= SkatingManager.instance().meshRange.height && widght >= 0 && Height >= 0)
        {
            // The direction comes from comparing the converted target with the current origin.
            float x = MainManager.instance().FloatOfIndex(range.x);
            float y = MainManager.instance().FloatOfIndex(range.y);
            if (x > sliderRange.x)
            {
                // The right loop stops before the last column and snaps to width - 1 once i + 1
                // reaches width - 1: width 8 from x 2 tests columns 3 to 6 and ends at 7.
                for (int i = (int)sliderRange.x + 1; i < SkatingManager.instance().meshRange.widght - 1; i++)
                {
                    if (SkatingManager.instance().MeshGridData[i, (int)sliderRange.y].isHinder)
                    {
                        cancelGrid(sliderRange.x, sliderRange.y);
                        sliderRange = new Vector2(i - 1, (int)sliderRange.y);
                        break;
                    }
                    if (i + 1 >= SkatingManager.instance().meshRange.widght - 1)
                    {
                        cancelGrid(sliderRange.x, sliderRange.y);
                        sliderRange = new Vector2(SkatingManager.instance().meshRange.widght - 1, (int)sliderRange.y);
                    }
                }
            }
            else if (x < sliderRange.x)
            {
                // The left and smaller-y loops stop at index 1 and snap to 0 when i reaches 1, so
                // cell 0 itself is not tested.
                for (int i = (int)sliderRange.x - 1; i > 0; i--)
                {

                    if (SkatingManager.instance().MeshGridData[i, (int)sliderRange.y].isHinder)
                    {
                        cancelGrid(sliderRange.x, sliderRange.y);
                        sliderRange = new Vector2(i + 1, (int)sliderRange.y);
                        break;
                    }
                    if (i - 1 <= 0)
                    {
                        cancelGrid(sliderRange.x, sliderRange.y);
                        sliderRange = new Vector2(0, (int)sliderRange.y);
                    }
                }
            }
            else if (y < sliderRange.y)
            {
                for (int i = (int)sliderRange.y - 1; i > 0; i--)
                {
                    if (SkatingManager.instance().MeshGridData[(int)sliderRange.x, i].isHinder)
                    {
                        cancelGrid(sliderRange.x, sliderRange.y);
                        sliderRange = new Vector2((int)sliderRange.x, i + 1);
                        break;
                    }
                    if (i - 1 <= 0)
                    {
                        cancelGrid(sliderRange.x, sliderRange.y);
                        sliderRange = new Vector2((int)sliderRange.x, 0);
                    }
                }
            }
            else if (y > sliderRange.y)
            {
                for (int i = (int)sliderRange.y + 1; i < SkatingManager.instance().meshRange.height - 1; i++)
                {
                    if (SkatingManager.instance().MeshGridData[(int)sliderRange.x, i].isHinder)
                    {
                        cancelGrid(sliderRange.x, sliderRange.y);
                        sliderRange = new Vector2((int)sliderRange.x, i - 1);
                        break;
                    }
                    if (i + 1 >= SkatingManager.instance().meshRange.height - 1)
                    {
                        cancelGrid(sliderRange.x, sliderRange.y);
                        sliderRange = new Vector2((int)sliderRange.x, SkatingManager.instance().meshRange.height - 1);
                    }
                }
            }
        }
    }
}

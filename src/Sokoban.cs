/*
 * Moves a player piece one grid cell at a time across a board held by the SokobanManager
 * singleton, pushing boxes and advancing levels. The piece covers sliderW by sliderH cells
 * starting at sliderRange, and those cells are marked isHinder in the shared MeshGridData so that
 * moves treat them as blocked. A move releases the current cells, updates sliderRange (and a
 * pushed box's sliderRange), then SliderMove tweens the transforms and re-marks the cells when the
 * tween completes. The shared ismove flag is set when a step starts and cleared in the player
 * tween's completion callback. The free-step branches test this flag before moving. When
 * BoxGridToEndGrid returns true, the level index Customs either ends the game or advances it and
 * resets the piece.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class Sokoban : MonoBehaviour
{
    /// <summary>
    /// Footprint width in grid cells; with sliderRange.x it bounds the columns that are marked,
    /// released and bounds-checked.
    /// </summary>
    public int sliderW;
    public int sliderH;
    /// <summary>
    /// Grid cell of the footprint's lowest-index corner, which is the reference point for every
    /// mark, release and move.
    /// </summary>
    public Vector2 sliderRange;
    /// <summary>
    /// World offset from the corner cell's position to the footprint's centre, half a cell per
    /// extra cell; a 3-wide piece on cells of width 2 gets 2 / 2 * (3 - 1) = 2.
    /// </summary>
    private float sliderWidght;
    private float sliderHeight;
    /// <summary>
    /// Duration in seconds of each DOTween step, for both the piece and a pushed box.
    /// </summary>
    public float moveIndex = 0.2f;
    /// <summary>
    /// Box being pushed during the current step; set by the move methods before SliderMove and
    /// cleared in the box tween's callback.
    /// </summary>
    Transform PlayBox;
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
    /// Places the piece on the current level's start cell, clears the animation and faces it upward
    /// (180 degrees, the same rotation an upward move uses).
    /// </summary>
    private void Init()
    {
        //停止动画
        GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = null;
        //朝向
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
        //初始化的起点坐标
        sliderRange = SokobanManager.instance().StartRange[SokobanManager.instance().Customs];
        //方块的大小
        sliderWidght = (SokobanManager.instance().groovePre.GetComponent<Grid>().gridWidght / 2) * (sliderW - 1);
        sliderHeight = (SokobanManager.instance().groovePre.GetComponent<Grid>().girdHeight / 2) * (sliderH - 1);
        //初始化的地点坐标
        transform.localPosition = GridTransform(sliderRange.x, sliderRange.y);
        // If the start footprint fits inside the mesh and its cells are free, only marking is
        // needed; otherwise SliderChess clamps it into range and marks it.
        if (ChessBoard(transform.localPosition))
        {
            HinderGrid((int)sliderRange.x, (int)sliderRange.y);
        }
        else
        {
            SliderChess(); 
        }
    }
    /// <summary>
    /// 位置不合法时的校正
    /// </summary>
    public void SliderChess()
    {
        // Clamps the corner so the footprint ends on the last column and row; for example, mesh
        // width 10, sliderW 2 and x 9 give 10 - 2 = 8. Only the far edges are clamped, so negative
        // values pass through unchanged.
        float GridWidght;//重置的格子坐标
        float GridHeight;
        if (sliderRange.x + sliderW > SokobanManager.instance().meshRange.widght)
        {
            GridWidght = SokobanManager.instance().meshRange.widght - sliderW;
            sliderRange.x = GridWidght;
        }
        else
        {
            GridWidght = sliderRange.x;
        }
        if (sliderRange.y + sliderH > SokobanManager.instance().meshRange.height)
        {
            GridHeight = SokobanManager.instance().meshRange.height - sliderH;
            sliderRange.y = GridHeight;
        }
        else
        {
            GridHeight = sliderRange.y;
        }
       transform.localPosition = GridTransform(GridWidght, GridHeight);
        HinderGrid((int)GridWidght, (int)GridHeight);
        // Writes the clamped cell back to the level's start entry, so later ResetGrid calls place
        // the piece at the corrected spot.
        SokobanManager.instance().StartRange[SokobanManager.instance().Customs] = new Vector2( GridWidght,GridHeight);
    }

    /// <summary>
    /// 封锁该区域的格子
    /// </summary>
    /// <param name="widght"></param>
    /// <param name="Height"></param>
    public void HinderGrid(float widght, float Height)
    {
        // Marks every cell of the sliderW by sliderH rectangle whose corner is (widght, Height),
        // truncating both to int; cancelGrid clears the same rectangle.
        for (int x = (int)widght; x < (int)widght + sliderW; x++)
        {
            for (int y = (int)Height; y < (int)Height + sliderH; y++)
            {
                SokobanManager.instance().MeshGridData[x, y].isHinder = true;
            }
        }

    }

    /// <summary>
    /// 将对应的二维坐标，转换为世界坐标
    /// </summary>
    /// <param name="row"></param>
    /// <param name="column"></param>
    /// <returns></returns>
    public  Vector2 GridTransform(float row,float column) 
    {
        // The manager returns the position of the corner cell, and adding the half-extent offsets
        // centres the sprite over the whole footprint. Fractional arguments are truncated before
        // the lookup.
        Vector2 instantiatePos = SokobanManager.instance().GridTransform((int)row, (int)column);
        float x = sliderWidght + instantiatePos.x;
        float y = sliderHeight + instantiatePos.y;
        return new Vector2(x, y);
    }
    
    /// <summary>
    /// 判断棋盘是否合法
    /// </summary>
    /// <param name="localPosition"></param>
    /// <returns></returns>
    public bool ChessBoard(Vector3 localPosition)
    {
        float row;
        // Inverts GridTransform: the grid position of the centre minus the offset measured in
        // cells gives the corner cell. With a one-cell footprint the offset is zero and the
        // subtraction is skipped.
        if (sliderWidght==0)
        {
            row = SokobanManager.instance().V3OFGrid(localPosition).x;
        }
        else
        {
             row = SokobanManager.instance().V3OFGrid(localPosition).x - sliderWidght / SokobanManager.instance().groovePre.GetComponent<Grid>().gridWidght;
        }
       
        float column;
        if (sliderHeight==0)
        {
         
            column= SokobanManager.instance().V3OFGrid(localPosition).y;
        }
        else
        {
            column= SokobanManager.instance().V3OFGrid(localPosition).y - sliderHeight / SokobanManager.instance().groovePre.GetComponent<Grid>().girdHeight;
        }
        
        Vector2 Range = new Vector2(row, column);
        // Accepts only corners whose whole footprint lies within the mesh; for example, width 8
        // with sliderW 2 allows rows 0 through 6.
        if (row + sliderW <= SokobanManager.instance().meshRange.widght && column + sliderH <= SokobanManager.instance().meshRange.height && row >= 0 && column >= 0 )
        {

            if (sliderRange != Range)
            {
                // The old cells are released before the blocking test so the piece's own marks do
                // not count as obstacles; when the test fails they stay released.
                cancelGrid(sliderRange.x, sliderRange.y);
                if (!isHinderGrid(Range))
                {
                    // Stores rounded values so that the corner stays on whole cells for the
                    // integer casts in HinderGrid and cancelGrid.
                    sliderRange = new Vector2(Mathf.RoundToInt(row), Mathf.RoundToInt(column));
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
             
                // The corner is the same as the one already stored, so nothing is released or
                // re-checked.
                return true;
            }

        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 取消上一个位置的格子封锁
    /// </summary>
    public void cancelGrid(float widght, float Height)
    {

        for (int x = (int)widght; x < (int)widght + sliderW; x++)
        {
            for (int y = (int)Height; y < (int)Height + sliderH; y++)
            {
                SokobanManager.instance().MeshGridData[x, y].isHinder = false;
            }
        }
    }

    /// <summary>
    /// 当移动时判断物体被选中的几个格子是否被封锁
    /// </summary>
    /// <param name="Range"></param>
    /// <returns></returns>
    public bool isHinderGrid(Vector2 Range)
    {
        // Compares the candidate corner with the current one to pick a direction. x is tested
        // first, so a corner that differs on both axes is handled as a horizontal move only, and
        // if neither axis differs the method returns false.
        float Range_X = MainManager.instance().FloatOfIndex(Range.x, 1);
        float Range_Y = MainManager.instance().FloatOfIndex(Range.y, 1);
        if (Range_X > sliderRange.x)
        {
            // Moving right scans the current footprint's columns up to and including the column at
            // sliderRange.x + sliderW, which is the one the leading edge enters.
            for (int x = (int)sliderRange.x; x <= sliderRange.x + sliderW; x++)
            {
                for (int y = (int)sliderRange.y; y < sliderRange.y + sliderH; y++)
                {
                    if (SokobanManager.instance().MeshGridData[x, y].isHinder)
                    {
                        return true;
                    }
                }
            }
        }
        else if (Range_X < sliderRange.x)
        {
            // Moving left checks only the column just left of the footprint, across its rows.
            for (int x = (int)sliderRange.y; x < sliderRange.y + sliderH; x++)
            {
                if (SokobanManager.instance().MeshGridData[(int)sliderRange.x - 1, x].isHinder)
                {
                    return true;
                }
            }
        }
        else if (Range_Y < sliderRange.y)
        {
            // Moving down scans the footprint's columns from the candidate row up to the current
            // top row.
            for (int y = (int)sliderRange.x; y < sliderRange.x + sliderW; y++)
            {
                for (int x = (int)Range.y; x < sliderRange.y + sliderH; x++)
                {
                    if (SokobanManager.instance().MeshGridData[y, x].isHinder)
                    {
                        return true;
                    }
                }
            }

        }
        else if (Range_Y > sliderRange.y)
        {
            // Moving up checks only the row just above the footprint.
            for (int y = (int)sliderRange.x; y < sliderRange.x + sliderW; y++)
            {
                if (SokobanManager.instance().MeshGridData[y, (int)sliderRange.y + sliderH].isHinder)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 格子重置
    /// </summary>
    public void ResetGrid()
    {
        // Releases the current cells at once, but the start cells are marked and sliderRange
        // updated only after 0.1 s in ResetGridEnd; until then sliderRange still holds the old
        // corner.
        cancelGrid(sliderRange.x, sliderRange.y);
     GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = null;
       transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
       transform.localPosition = GridTransform(SokobanManager.instance().StartRange[SokobanManager.instance().Customs].x, SokobanManager.instance().StartRange[SokobanManager.instance().Customs].y);
        StartCoroutine(ResetGridEnd(SokobanManager.instance().StartRange[SokobanManager.instance().Customs]));
    }
    IEnumerator ResetGridEnd(Vector2 Range) 
    {
        yield return new WaitForSeconds(0.1f);
        HinderGrid( Range.x, Range.y);
        sliderRange = Range;
    }
    /// <summary>
    /// 物体的移动
    /// </summary>
    public void SliderMove() {
        //当箱子在两个物体间进行移动
        if (PlayBox != null)
        {
            // The move method has already set the box's sliderRange to its destination, so this
            // reads where the box must go.
            int box_X = (int)PlayBox.GetComponent<SokobanBox>().sliderRange.x;
            int box_Y = (int)PlayBox.GetComponent<SokobanBox>().sliderRange.y;


            // The sound plays only when the piece has no child of that name.
            if (transform.Find("coliderTruck") == null)
            {
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "coliderTruck");
            }

            PlayBox.DOLocalMove(GridTransform(box_X, box_Y), moveIndex).OnComplete(() =>
            {
                // Marks the destination with this piece's sliderW by sliderH rather than a size
                // stored on the box. Goal cells (isEnd) tint the box green and other cells tint it
                // white.
                HinderGrid(box_X, box_Y);
                if (SokobanManager.instance().MeshGridData[box_X, box_Y].isEnd)
                {
                    PlayBox.GetComponent<SpriteRenderer>().color = Color.green;
                }
                else
                {
                    PlayBox.GetComponent<SpriteRenderer>().color = Color.white;
                }
                // Clearing PlayBox here means a later step without a push skips this block.
                PlayBox = null;
            });

        }

        if (transform.Find("sliderIce") == null)
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "sliderIce");
        }
        // Restarts the Spine skeleton with the "yidong" animation for the step; the animation name
        // is cleared again when the tween ends.
        GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "yidong";
        GetComponent<Spine.Unity.SkeletonAnimation>().Initialize(true);
        transform.DOLocalMove(GridTransform(sliderRange.x, sliderRange.y), moveIndex).OnComplete(() =>
        {
            // Completion order: release the shared ismove lock, re-mark the cells, then ask the
            // manager whether the level is solved.
            SokobanManager.instance().ismove = false;
            HinderGrid(sliderRange.x, sliderRange.y);
            GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = null;
           
            if (SokobanManager.instance().BoxGridToEndGrid())
            {
               
                // Level index 1 is treated as the last level. Any other index increments Customs,
                // moves the piece to the new level's start with ResetGrid, then rebuilds the mesh
                // with CreateMesh.
                if (SokobanManager.instance().Customs == 1)
                {
                    SokobanManager.instance().PlayEnd();
                    Debug.Log("游戏结束");
                }
                else
                {
                    SokobanManager.instance().Customs++;
                    ResetGrid();
                    SokobanManager.instance().CreateMesh();
                    Debug.Log("下一关");
                }
            }
        });
    }
    /// <summary>
    /// Steps one cell horizontally: positive X moves right, negative X moves left, and zero does
    /// nothing. Only the cell next to the corner on its row is tested.
    /// </summary>
    public void SkatingPlayerXMove(float X)
    {
        //向右滑动
        if (X > 0)
        {
            // A blocked neighbour can be pushed only if it is not isCross and the cell beyond it
            // is free; for example, at x 3 moving right, cell 4 is the obstacle and cell 5 must be
            // clear.
            if (SokobanManager.instance().MeshGridData[(int)sliderRange.x + 1, (int)sliderRange.y].isHinder)//碰到障碍物
            {
                if (!SokobanManager.instance().MeshGridData[(int)sliderRange.x + 1, (int)sliderRange.y].isCross && !SokobanManager.instance().MeshGridData[(int)sliderRange.x + 2, (int)sliderRange.y].isHinder && !SokobanManager.instance().ismove)
                {
                    SokobanManager.instance().ismove = true;
                    // Rotation encodes facing: 90 for right, -90 for left, 0 for down and 180 for
                    // up.
                    transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    cancelGrid(sliderRange.x, sliderRange.y);
                    sliderRange = new Vector2(sliderRange.x + 1, sliderRange.y);
                    // If the blocked cell holds a box, the box is recorded in PlayBox and its
                    // sliderRange is moved one more cell in the same direction for SliderMove. A
                    // blocked cell with no box is still entered.
                    if (SokobanManager.instance().GridToBox(sliderRange) != null)
                    {
                        PlayBox = SokobanManager.instance().GridToBox(sliderRange);
                        PlayBox.GetComponent<SokobanBox>().sliderRange = new Vector2(sliderRange.x + 1, sliderRange.y);
                    }
                    SliderMove();
                }
            }
            else if (!SokobanManager.instance().ismove)//没有碰到障碍物
            {
                SokobanManager.instance().ismove = true;
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                cancelGrid(sliderRange.x, sliderRange.y);
                sliderRange = new Vector2(sliderRange.x + 1, sliderRange.y);
                SliderMove();
            }
        }
        //向左滑动
        else if (X < 0)
        {
            if (SokobanManager.instance().MeshGridData[(int)sliderRange.x - 1, (int)sliderRange.y].isHinder)//碰到障碍物
            {
                if (!SokobanManager.instance().MeshGridData[(int)sliderRange.x - 1, (int)sliderRange.y].isCross && !SokobanManager.instance().MeshGridData[(int)sliderRange.x - 2, (int)sliderRange.y].isHinder)
                {
                    SokobanManager.instance().ismove = true;
                    transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                    cancelGrid(sliderRange.x, sliderRange.y);
                    sliderRange = new Vector2(sliderRange.x - 1, sliderRange.y);
                    if (SokobanManager.instance().GridToBox(sliderRange) != null)
                    {
                        PlayBox = SokobanManager.instance().GridToBox(sliderRange);
                        PlayBox.GetComponent<SokobanBox>().sliderRange = new Vector2(sliderRange.x - 1, sliderRange.y);
                    }
                    SliderMove();
                }
            }
            else if (!SokobanManager.instance().ismove)//没有碰到障碍物
            {
                SokobanManager.instance().ismove = true;
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                cancelGrid(sliderRange.x, sliderRange.y);
                sliderRange = new Vector2(sliderRange.x - 1, sliderRange.y);
                SliderMove();
            }

        }
    }
    /// <summary>
    /// Vertical counterpart of SkatingPlayerXMove: negative Y moves down and positive Y moves up,
    /// with the same push rules applied on the y index.
    /// </summary>
    public void SkatingPlayerYMove(float Y)
    {
        //向下滑动
        if (Y < 0)
        {
            if (SokobanManager.instance().MeshGridData[(int)sliderRange.x, (int)sliderRange.y - 1].isHinder)//碰到障碍物
            {
                if (!SokobanManager.instance().MeshGridData[(int)sliderRange.x, (int)sliderRange.y - 1].isCross && !SokobanManager.instance().MeshGridData[(int)sliderRange.x, (int)sliderRange.y - 2].isHinder)
                {
                    SokobanManager.instance().ismove = true;
                    transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    cancelGrid(sliderRange.x, sliderRange.y);
                    sliderRange = new Vector2(sliderRange.x, sliderRange.y - 1);
                    if (SokobanManager.instance().GridToBox(sliderRange) != null)
                    {
                        PlayBox = SokobanManager.instance().GridToBox(sliderRange);
                        PlayBox.GetComponent<SokobanBox>().sliderRange = new Vector2(sliderRange.x, sliderRange.y - 1);
                    }
                    SliderMove();
                }
            }
            else if (!SokobanManager.instance().ismove)//没有碰到障碍物
            {
                SokobanManager.instance().ismove = true;
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                cancelGrid(sliderRange.x, sliderRange.y);
                sliderRange = new Vector2(sliderRange.x, sliderRange.y - 1);
                SliderMove();
            }
        }
        //向上滑动
        else if (Y > 0)
        {
            if (SokobanManager.instance().MeshGridData[(int)sliderRange.x, (int)sliderRange.y + 1].isHinder)//碰到障碍物
            {
                // Pushing up needs the cell at y + 2 to be clear; the 180-degree rotation matches
                // the facing set in Init.
                if (!SokobanManager.instance().MeshGridData[(int)sliderRange.x, (int)sliderRange.y + 1].isCross && !SokobanManager.instance().MeshGridData[(int)sliderRange.x, (int)sliderRange.y + 2].isHinder)
                {
                    SokobanManager.instance().ismove = true;
                    transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                    cancelGrid(sliderRange.x, sliderRange.y);
                    sliderRange = new Vector2(sliderRange.x, sliderRange.y + 1);
                    if (SokobanManager.instance().GridToBox(sliderRange) != null)
                    {
                        PlayBox = SokobanManager.instance().GridToBox(sliderRange);
                        PlayBox.GetComponent<SokobanBox>().sliderRange = new Vector2(sliderRange.x, sliderRange.y + 1);
                    }
                    SliderMove();
                }
            }
            else if (!SokobanManager.instance().ismove)//没有碰到障碍物
            {
                SokobanManager.instance().ismove = true;
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                cancelGrid(sliderRange.x, sliderRange.y);
                sliderRange = new Vector2(sliderRange.x, sliderRange.y + 1);
                SliderMove();
            }

        }
    }
}

/*
 * Moves a multi-cell piece on the CrossChessManager grid by jumping it over a blocked cell onto a
 * free cell beyond. A move starts either from a pointer position (ChessBoard clears the old
 * footprint and then calls GetGrid) or from a one-step direction (CrossXMove, CrossYMove). Each
 * accepted move stores the jumped cell in strideRange and the landing origin in crossRange.
 * CrossMove tweens the transform to the landing spot and then marks the new footprint blocked,
 * passes strideRange to the manager and clears isMove. The piece shares the manager's MeshGridData
 * flags, so its footprint is cleared before a scan and marked again after the tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CrossChess : MonoBehaviour
{
    /// <summary>
    /// Footprint size in grid cells: the piece covers sliderW by sliderH cells, starting at the
    /// crossRange origin.
    /// </summary>
    public int sliderW;
    public int sliderH;

    public Vector2 crossRange;//1*1的交叉 < 2*2(0,0)-(1,1):1*1型 >2*2(0~1,0~1)(1~2,0~1)(0~1,1~2)(1~2,1~2):2*2型
    

    /// <summary>
    /// Cell jumped over by the last accepted move; it is passed to StrideDes once the tween
    /// finishes.
    /// </summary>
    private Vector2 strideRange;

    private Vector2 startRange;


    /// <summary>
    /// Offset in local units from the origin cell to the centre of the footprint, set in Start; it
    /// is zero along an axis that is one cell long.
    /// </summary>
    float sliderWidght;
    float sliderHeight;

    // Start is called before the first frame update
    void Start()
    {
        // Adds half a cell for each extra cell: with sliderW 2 and cell width w the offset is w/2,
        // which puts the piece between its two columns.
        sliderWidght = CrossChessManager.instance().groovePre.GetComponent<Grid>().gridWidght / 2f * (sliderW - 1);
        sliderHeight = CrossChessManager.instance().groovePre.GetComponent<Grid>().girdHeight / 2f * (sliderH - 1);
    }

    // Update is called once per frame
    void Update()
    {

    }

    //设置交叉状态
    public void HinderGrid(float widght,float Height)
    {
        // Marks each cell under the footprint as blocked and crossed, except cells flagged isEnd;
        // the origin is truncated to int before indexing.
        for (int i = (int)widght; i < (int)widght + sliderW; i++)
        {
            for (int j = (int)Height; j < (int)Height + sliderH; j++)
            {
                if (!CrossChessManager.instance().MeshGridData[i, j].isEnd)
                {
                    CrossChessManager.instance().MeshGridData[i, j].isHinder = true;
                    CrossChessManager.instance().MeshGridData[i, j].isCross = true;
                }
            }
        }
    }
    //二维数据缩放转到绝对地图局部坐标      2023.03.28
    public Vector2 GridTransform(float row,float column)
    {
        // Adds the centre offset from Start, so a multi-cell piece is drawn centred on its
        // footprint rather than on its origin cell.
        Vector2 originV = CrossChessManager.instance().GridTransform(row, column);//原开始位置转换
        float changeX = sliderWidght + originV.x;
        float changeY = sliderHeight + originV.y;
        return new Vector2(changeX, changeY);
    }

    //棋盘交互      2023.03.28
    public void ChessBoard(Vector3 localPosition)
    {
        float x,y;
        Vector2 direct = CrossChessManager.instance().V3OFGrid(localPosition);//鼠标位置对应地图绝对位置（网格块）

        // Turns the local offset back into cells, (sliderW-1)/2, so the cursor points at the
        // footprint centre; for example, a 2-wide piece under cell 4.5 gets origin 4.
        if (sliderWidght == 0) { x = direct.x; }
        else { x = direct.x - sliderWidght / CrossChessManager.instance().groovePre.GetComponent<Grid>().gridWidght; }
        if (sliderHeight == 0) { y = direct.y; }
        else { y = direct.y - sliderHeight / CrossChessManager.instance().groovePre.GetComponent<Grid>().girdHeight; }

        Vector2 mouseVector = new Vector2(x, y);
        // Acts only when the whole footprint would fit inside meshRange and the target differs
        // from the current origin.
        if ((x + sliderW <= CrossChessManager.instance().meshRange.widght) && (y + sliderH <= CrossChessManager.instance().meshRange.height) && x >= 0 && y >= 0)
            if (crossRange != mouseVector)
            {
                // Clearing the current footprint first means the obstacle scan in GetGrid sees
                // only cells blocked by other pieces.
                cancelGrid(crossRange.x,crossRange.y);
                GetGrid(mouseVector);
            }
    }
    //取消网格阻隔     2023.03.28
    public void cancelGrid(float widght,float Height)
    {
        for (int i = (int)widght; i < (int)widght + sliderW; i++)
        {
            for (int j = (int)Height; j < (int)Height + sliderH; j++)
            {
                CrossChessManager.instance().MeshGridData[i, j].isHinder = false;
                CrossChessManager.instance().MeshGridData[i, j].isCross = false;
            }
        }
    }

    //处理棋盘后获取点击区域对应数据并赋予交叉区域     2023.03.28
    public void GetGrid(Vector2 Range)
    {
        float x = MainManager.instance().FloatOfIndex(Range.x,1);
        float y = MainManager.instance().FloatOfIndex(Range.y, 1);
        // The target is compared with crossRange only to choose one direction; horizontal cases
        // are tested first, so a diagonal target resolves to a sideways move.
        if (x > crossRange.x)//向右滑动
        {
            //判断是否有障碍，更改strideRange
            for (int column = (int)crossRange.x; column <= crossRange.x + sliderW; column++)
            {
                for (int row = (int)crossRange.y; row < crossRange.y + sliderH; row++)
                {
                    if (CrossChessManager.instance().MeshGridData[column, row].isHinder)
                    {
                        // The landing column must stay inside the mesh width; reaching the edge
                        // abandons the move.
                        if (column + 1 >= CrossChessManager.instance().meshRange.widght)
                            return;
                        if (!CrossChessManager.instance().MeshGridData[column + 1, row].isHinder)
                        {
                            strideRange = new Vector2(column, row);
                            crossRange = new Vector2(column + 1, row);
                            return;
                        }
                    }
                }
            }
        }
        else if (x < crossRange.x)//向左滑动
        {
            //判断是否有障碍，更改strideRange
            for (int row = (int)crossRange.y; row < crossRange.y + sliderH; row++)
            {
                // Checks only the column left of the footprint and lands two columns left; for
                // example, origin x 5 jumps over column 4 to land on 3.
                if (CrossChessManager.instance().MeshGridData[(int)crossRange.x - 1, row].isHinder)
                {
                    if ((int)crossRange.x - 2 < 0)
                        return;
                    if (!CrossChessManager.instance().MeshGridData[(int)crossRange.x - 2, row].isHinder)
                    {
                        strideRange = new Vector2((int)crossRange.x - 1, row);
                        crossRange = new Vector2((int)crossRange.x - 2, row);
                        return;
                    }
                }
            }
        }
        else if (y < crossRange.y)//向下滑动
        {
            //判断是否有障碍，更改strideRange
            for (int column = (int)crossRange.x; column < crossRange.x + sliderW; column++)
            {
                // Rows start at the target's y rather than at the origin, so rows between the
                // target and the footprint are scanned too.
                for (int row = (int)Range.y; row < crossRange.y + sliderH; row++)
                {
                    if (CrossChessManager.instance().MeshGridData[column, row].isHinder)
                    {
                        if(row - 1< 0)
                            return;
                        if (!CrossChessManager.instance().MeshGridData[column, row - 1].isHinder)
                        {
                            strideRange = new Vector2(column, row);
                            crossRange = new Vector2(column, row - 1);
                            return;
                        }
                    }
                }
            }
        }
        else if (y > crossRange.y)//向上滑动
        {
            //判断是否有障碍，更改strideRange
            for (int column = (int)crossRange.x; column < crossRange.x + sliderW; column++)
            {
                // Checks the row just above the footprint and lands one row beyond it; the landing
                // row must be below meshRange.height.
                if (CrossChessManager.instance().MeshGridData[column, (int)crossRange.y + sliderH].isHinder)
                {
                    if ((int)crossRange.y + sliderH + 1 >= CrossChessManager.instance().meshRange.height)
                        return;
                    if (!CrossChessManager.instance().MeshGridData[column, (int)crossRange.y + sliderH + 1].isHinder)
                    {
                        strideRange = new Vector2(column, (int)crossRange.y + sliderH);
                        crossRange = new Vector2(column, (int)crossRange.y + sliderH + 1);
                        return;
                    }
                }
            }
        }
    }

    //移动方法     2023.03.28
    public void CrossMove()
    {
        // The slide sound plays only when the piece has no child named slideBlock; the dropQi
        // sound on landing follows the same rule.
        if(transform.Find("slideBlock") == null)
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "slideBlock");//音频播放
        // After the 0.5 s tween, the footprint is marked again at crossRange, the jumped cell goes
        // to StrideDes, and isMove is cleared, in that order.
        transform.DOLocalMove(GridTransform(crossRange.x, crossRange.y), 0.5f).OnComplete(() => { HinderGrid(crossRange.x, crossRange.y); CrossChessManager.instance().StrideDes(strideRange); CrossChessManager.instance().isMove = false;
            if (transform.Find("dropQi") == null)
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform,"dropQi");//音频播放
        });
    }
    /// <summary>
    /// X is a step in cells along the origin row; for example, crossRange (3,2) with X 1 needs
    /// (4,2) blocked and (5,2) free, which gives strideRange (4,2) and crossRange (5,2).
    /// </summary>
    public void CrossXMove(int X)
    {
        // Rejects a landing column outside the mesh before MeshGridData is indexed.
        if ((int)crossRange.x + 2 * X < 0 || (int)crossRange.x + 2 * X >= CrossChessManager.instance().meshRange.widght)
            return;
        if (CrossChessManager.instance().MeshGridData[(int)crossRange.x + X, (int)crossRange.y].isHinder && !CrossChessManager.instance().MeshGridData[(int)crossRange.x + 2 * X, (int)crossRange.y].isHinder)
        {
            cancelGrid(crossRange.x, crossRange.y);
            strideRange = new Vector2((int)crossRange.x + X, (int)crossRange.y);
            crossRange = new Vector2((int)crossRange.x + 2 * X, (int)crossRange.y);
            // Sets isMove without moving the transform; the tween itself happens in CrossMove.
            CrossChessManager.instance().isMove = true;
        }

    }
    /// <summary>
    /// Vertical counterpart of CrossXMove; it tests only the origin column and the same two-step
    /// landing.
    /// </summary>
    public void CrossYMove(int Y)
    {
        if ((int)crossRange.y + 2 * Y < 0 || (int)crossRange.y + 2 * Y >= CrossChessManager.instance().meshRange.height)
            return;
        if (CrossChessManager.instance().MeshGridData[(int)crossRange.x, (int)crossRange.y + Y].isHinder && !CrossChessManager.instance().MeshGridData[(int)crossRange.x, (int)crossRange.y + 2 * Y].isHinder)
        {
            cancelGrid(crossRange.x, crossRange.y);
            strideRange = new Vector2((int)crossRange.x, (int)crossRange.y + Y);
            crossRange = new Vector2((int)crossRange.x, (int)crossRange.y + 2 * Y);
            CrossChessManager.instance().isMove = true;
        }

    }

}

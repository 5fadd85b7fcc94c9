/*
 * Drives one block of a sliding-block puzzle on HuarongRoadManager's grid. A block covers sliderW
 * by sliderH cells, and sliderRange holds its lowest-index corner cell. Its local position is that
 * corner's GridTransform plus half a cell for each extra cell, so position and corner stay in
 * step. While the puzzle is unsolved, ChessBoard turns a dragged position back into a corner and
 * accepts it only if the block fits and isHinderGrid finds the way clear. SliderMove then snaps
 * the block, marks its cells in MeshGridData and saves the corner to PlayerPrefs under its sibling
 * index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class slideBlock:MonoBehaviour{

	/// <summary>
	/// Block size in grid cells; the width-to-height ratio also fixes the allowed move direction in
	/// Start.
	/// </summary>
	public int sliderW;
	public int sliderH;
	[HideInInspector]
	public Direction sliderDirection;
	/// <summary>
	/// StartPos and StartRange record the placed position and corner that ResetGrid returns to.
	/// </summary>
	public Vector2 StartPos;
	public Vector2 StartRange;
	/// <summary>
	/// Corner cell of the block; it covers cells x..x+sliderW-1 and y..y+sliderH-1.
	/// </summary>
	public Vector2 sliderRange;

	/// <summary>
	/// Position and corner that SkipGrid jumps the block to.
	/// </summary>
	public Vector2 EndPos;
	public Vector2 EndRange;

	/// <summary>
	/// Offset from the corner cell's GridTransform to the block's position, half a cell per extra
	/// cell: with grid width 100, sliderW 2 gives 50 and sliderW 1 gives 0.
	/// </summary>
	float sliderWidght;
	float sliderHeight;
    /// <summary>
    /// Only a player block can trigger PlayEnd by reaching the end cells.
    /// </summary>
    public bool isPlayerSlider;

    void Init()
    {
        float sliderW_width = HuarongRoadManager.instance().gridPre.GetComponent<Grid>().gridWidght*sliderW;
        float sliderH_height = HuarongRoadManager.instance().gridPre.GetComponent<Grid>().girdHeight*sliderH;
        this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(sliderW_width, sliderH_height);

        if (this.gameObject.GetComponent<BoxCollider2D>() == null)
        {
            this.gameObject.AddComponent<BoxCollider2D>();
            this.gameObject.GetComponent<BoxCollider2D>().enabled = true;
            // A newly added collider swaps width and height when the block is rotated about z; an
            // existing collider always gets the unswapped size.
            if (this.transform.localRotation.eulerAngles.z > 0)
            {
                this.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(sliderH_height, sliderW_width);
            }
            else
            {
                this.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(sliderW_width, sliderH_height);
            }
        }
        else
        {
            this.gameObject.GetComponent<BoxCollider2D>().enabled = true;
            this.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(sliderW_width, sliderH_height);
        }
    }
	void Start () {

		// Solved puzzle: disable the collider so the block can't be dragged, and load the corner
		// from the keys SliderMove writes. The keys follow sibling order, and missing keys read as
		// 0.
		if (Game.Util.Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)HuarongRoadManager.instance().firstPersonScene.sgid).ToString()))
		{ 
			this.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            sliderRange.x = PlayerPrefs.GetFloat(this.transform.GetSiblingIndex().ToString() + "sliderRangeX");
			sliderRange.y = PlayerPrefs.GetFloat(this.transform.GetSiblingIndex().ToString() + "sliderRangeY");
		}
		else
		{
            Init();
        }


		sliderWidght = HuarongRoadManager.instance().gridPre.GetComponent<Grid>().gridWidght / 2 * (sliderW-1);
		sliderHeight = HuarongRoadManager.instance().gridPre.GetComponent<Grid>().girdHeight / 2 * (sliderH-1);


		if (sliderW > sliderH)
		{
			sliderDirection = Direction.Horizontal;
		}
		else if (sliderW < sliderH)
		{
			sliderDirection = Direction.Vertical;
		}
		else
		{
			sliderDirection = Direction.Bothway;
		}

		// Places the block from its corner. If that corner doesn't fit, SliderChess pulls it
		// inside the grid; otherwise its cells are marked and the start state recorded.
		Vector2 posRange = HuarongRoadManager.instance().GridTransform(sliderRange.x,sliderRange.y);

		transform.localPosition =new Vector2( sliderWidght + posRange.x, sliderHeight + posRange.y);
		if (ChessBoard(transform.localPosition) == false)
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

void Update()
	{
	}

	public void SliderMove()
	{
		Vector2 posRange = HuarongRoadManager.instance().GridTransform(sliderRange.x,sliderRange.y);
        transform.DOLocalMove(new Vector2(sliderWidght + posRange.x, sliderHeight + posRange.y), 0.1f);
        HinderGrid(sliderRange.x, sliderRange.y);

        Vector2 judgeRange = new Vector2(sliderRange.x + sliderW - 1, sliderRange.y + sliderH - 1);
        // judgeRange is the block's far corner. When a player block's far corner lands on an end
        // cell, the block snaps to EndGridPos[0], takes judgeRange as its corner and ends the
        // puzzle. Its cells were already marked at the pre-snap corner.
        if ((HuarongRoadManager.instance().EndGridPos.Contains(judgeRange)&& isPlayerSlider))
		{
			Vector2 endPos = HuarongRoadManager.instance().GridTransform(HuarongRoadManager.instance().EndGridPos[0].x,HuarongRoadManager.instance().EndGridPos[0].y);
			transform.DOLocalMove(new Vector2(sliderWidght + endPos.x, sliderHeight + endPos.y), 0.1f);
			sliderRange = judgeRange;
			HuarongRoadManager.instance().PlayEnd();
        }
        // Saved on every move, including the final one, so a solved puzzle reloads its last
        // layout.
        PlayerPrefs.SetFloat(this.transform.GetSiblingIndex().ToString() + "sliderRangeX", sliderRange.x);
        PlayerPrefs.SetFloat(this.transform.GetSiblingIndex().ToString() + "sliderRangeY", sliderRange.y);
    }

	public bool ChessBoard(Vector3 localPosition)
	{
		
		// Converts the position to grid coordinates and removes the half-cell offset to get the
		// corner. For example, a 2-wide block at grid x 3.5 has corner x 3.
		Vector2 posRange = HuarongRoadManager.instance().V3OFGrid(localPosition);
		float posCenterW = posRange.x - sliderWidght / HuarongRoadManager.instance().gridPre.GetComponent<Grid>().gridWidght;
		float posCenterH = posRange.y - sliderHeight / HuarongRoadManager.instance().gridPre.GetComponent<Grid>().girdHeight;
		Vector2 centerChessBoard = new Vector2(posCenterW, posCenterH);
		
		
		// The right bound adds EndGridW columns so a block can move into the exit area; the top
		// bound and both zero bounds use the plain grid.
		if (posCenterW+sliderW  <= HuarongRoadManager.instance().meshRange.widght +HuarongRoadManager.instance().EndGridW 
			&&posCenterH +sliderH <= HuarongRoadManager.instance().meshRange.height 
			&&posCenterW >= 0 
			&& posCenterH >= 0)
		{
			// When the corner changes, the block's own cells are cleared first so isHinderGrid
			// doesn't find the block itself; on a false return they stay cleared. The check uses
			// the unrounded corner, and only the stored corner is rounded.
			if (sliderRange != centerChessBoard)
			{
				cancelGrid(sliderRange.x,sliderRange.y);
				if (isHinderGrid(centerChessBoard) == false)
				{
					sliderRange = new Vector2(Mathf.RoundToInt(posCenterW), Mathf.RoundToInt(posCenterH));
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return true;
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Clamps the corner so the block lies inside the plain grid width and height, then places it
	/// and records it as the start. For example, width 4, sliderW 2 and x 3 give x 2.
	/// </summary>
	public void SliderChess()
	{
		float posW =0;
		float posH =0;
		if (sliderRange.x + sliderW > HuarongRoadManager.instance().meshRange.widght)
		{
			float overW = HuarongRoadManager.instance().meshRange.widght - sliderW;
			posW = overW;
			sliderRange.x = overW;
		}
		else
		{
			posW = sliderRange.x;
		}
		if (sliderRange.y + sliderH > HuarongRoadManager.instance().meshRange.height)
		{
			float overH = HuarongRoadManager.instance().meshRange.height - sliderH;
			posH = overH;
			sliderRange.y = overH;
		}
		else
		{
			posH = sliderRange.y;
		}

		Vector2 posRange = HuarongRoadManager.instance().GridTransform(posW,posH);
		transform.localPosition = new Vector2(sliderWidght + posRange.x, sliderHeight + posRange.y);

		HinderGrid(posW, posH);
		StartRange = new Vector2(posW, posH);
		StartPos = transform.localPosition;
	}

	/// <summary>
	/// Marks the covered cells as blocked, skipping end cells so they never become obstacles; float
	/// corners are truncated.
	/// </summary>
	public void HinderGrid(float widght,float Height)
	{
		for (int x = (int)widght; x < (int)widght + sliderW;x++ )
		{
			for (int y = (int)Height; y < (int)Height + sliderH; y++)
			{
                if (HuarongRoadManager.instance().MeshGridData[x,y].isEnd==false)
                {
                    HuarongRoadManager.instance().MeshGridData[x, y].isHinder = true;
                }
                
    		}
		}
	}



	/// <summary>
	/// Clears every covered cell, end cells included.
	/// </summary>
	public void cancelGrid(float widght, float Height)
	{
		for (int x = (int)widght; x < (int)widght + sliderW; x++)
		{
			for (int y = (int)Height; y < (int)Height + sliderH; y++)
			{
				HuarongRoadManager.instance().MeshGridData[x, y].isHinder = false;
			}
		}
	}


	/// <summary>
	/// The block sits at StartPos at once, but its cells stay unmarked for 0.1 s until ResetGridEnd
	/// marks StartRange.
	/// </summary>
	public void ResetGrid()
	{
		cancelGrid(sliderRange.x,sliderRange.y);
		transform.localPosition = StartPos;
		StartCoroutine(ResetGridEnd(StartRange));

	}

	IEnumerator ResetGridEnd(Vector2 Range)
	{
		yield return new WaitForSeconds(0.1f);
        HinderGrid(Range.x, Range.y);
		sliderRange = Range;
	}



    /// <summary>
    /// Same as ResetGrid, but targets EndPos and EndRange.
    /// </summary>
    public void SkipGrid()
    {
        cancelGrid(sliderRange.x, sliderRange.y);
        transform.localPosition = EndPos;
        StartCoroutine(ResetGridEnd(EndRange));

    }


    /// <summary>
    /// Tests only the cells the block would move into from its current corner toward Range, and
    /// returns true if they are blocked or off the grid. Except for Vertical moves to lower y, only
    /// the sign of the difference matters, so a multi-cell drag checks one step.
    /// </summary>
    public bool isHinderGrid(Vector2 Range)
	{

		switch (sliderDirection)
		{
			case Direction.Horizontal:
				{
					// Higher x: the inclusive loop tests the block's own already-cleared columns
					// plus the next column. Lower x: tests column x-1, and a block at x 0 counts
					// as blocked.
					if (Range.x > sliderRange.x)
					{
						for (int x=(int)sliderRange.x;x<= sliderRange.x+sliderW;x++)
						{
							for (int y = (int)sliderRange.y; y < sliderRange.y + sliderH; y++)
							{
								if (HuarongRoadManager.instance().MeshGridData[x, y].isHinder==true)
								{
									return true;
								}
							}
						}
					}
					else
					{
						for (int y= (int)sliderRange.y; y < sliderRange.y + sliderH; y++)
						{
							if ((int)sliderRange.x - 1 < 0)
							{
								return true;
							}
							if (HuarongRoadManager.instance().MeshGridData[(int)sliderRange.x-1, y].isHinder == true)
							{
								return true;
							}
						}
					}

				}
				break;

			case Direction.Vertical:
				{
					// Lower y: tests every cell from Range.y up to the block's top, so a
					// multi-cell jump is checked whole. Otherwise it tests the row just past the
					// block, and the grid top counts as blocked.
					if (Range.y < sliderRange.y)
					{
						for (int x = (int)sliderRange.x; x < sliderRange.x + sliderW; x++)
						{
							for (int y = (int)Range.y; y < sliderRange.y + sliderH; y++)
							{
								if (HuarongRoadManager.instance().MeshGridData[x, y].isHinder == true)
								{
									return true;
								}
							}
						}
					}
					else
					{
						for (int x=(int)sliderRange.x; x < sliderRange.x + sliderW; x++)
						{
							if ((int)sliderRange.y + sliderH >= HuarongRoadManager.instance().meshRange.height)
							{
								return true;
							}
							if (HuarongRoadManager.instance().MeshGridData[x, (int)sliderRange.y+sliderH].isHinder == true)
							{
								return true;
							}
						}
					}
				}
				break;

			case Direction.Bothway:
				{
					// Square blocks test x first, then y, but only one axis per call; a Range
					// equal to the corner is never blocked. Moving right also treats the grid
					// width as a wall.
					if (Range.x > sliderRange.x)
					{
						for (int x = (int)sliderRange.x; x <= sliderRange.x + sliderW; x++)
						{
							for (int y = (int)sliderRange.y; y < sliderRange.y + sliderH; y++)
							{
					            if (x >= HuarongRoadManager.instance().meshRange.widght)
					            {
					                return true;
					            }
								if (HuarongRoadManager.instance().MeshGridData[x, y].isHinder == true)
								{
									return true;
								}
							}
						}
					}
					else if (Range.x < sliderRange.x)
					{
						for (int y = (int)sliderRange.y; y < sliderRange.y + sliderH; y++)
						{
                            if ((int)sliderRange.x - 1 < 0)
					        {
					            return true;
					        }
							if (HuarongRoadManager.instance().MeshGridData[(int)sliderRange.x - 1, y].isHinder == true)
							{
								return true;
							}
						}
					}
					else if (Range.y < sliderRange.y)
					{
						for (int x = (int)sliderRange.x; x < sliderRange.x + sliderW; x++)
						{
							for (int y = (int)Range.y; y < sliderRange.y + sliderH; y++)
							{
								if (HuarongRoadManager.instance().MeshGridData[x, y].isHinder == true)
								{
									return true;
								}
							}
						}
					}
					else if (Range.y > sliderRange.y )
					{

						for (int x = (int)sliderRange.x; x < sliderRange.x + sliderW; x++)
						{
					        if ((int)sliderRange.y + sliderH >= HuarongRoadManager.instance().meshRange.height)
					        {
					            return true;
					        }
							if (HuarongRoadManager.instance().MeshGridData[x, (int)sliderRange.y + sliderH].isHinder == true)
							{
								return true;
							}
						}
					}

				}
				break;

		}
		return false;
	}

}

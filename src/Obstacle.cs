/*
 * Marks a rectangle of SkatingManager's MeshGridData cells as blocked for an obstacle of obstacleW
 * by obstacleH cells and positions the obstacle on that grid. ObstacleGrid must run before
 * CancelObstacleGrid, which clears the same rectangle from the stored GridPos.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public int obstacleW;
    public int obstacleH;
    public Vector2 GridPos;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    public void ObstacleGrid(int StartPosX, int StartPosY)
    {
        GridPos = new Vector2(StartPosX, StartPosY);
        // The start cell is shifted by a quarter of the grid's width and height before
        // GridTransform turns it into a local position.
        float posX = StartPosX - SkatingManager.instance().groovePre.GetComponent<Grid>().gridWidght / 4f;
        float posY = StartPosY - SkatingManager.instance().groovePre.GetComponent<Grid>().girdHeight / 4f;
        transform.localPosition = SkatingManager.instance().GridTransform(posX, posY);
        // An obstacle 2 wide and 1 high at (3, 5) blocks cells (3, 5) and (4, 5).
        for (int i = StartPosX; i < StartPosX + obstacleW; i++)
        {
            for (int j = StartPosY; j < StartPosY + obstacleH; j++)
            {
                SkatingManager.instance().MeshGridData[i, j].isHinder = true;
            }
        }
    }

    public void CancelObstacleGrid()
    {
        // Cells are cleared even if another obstacle also covers them.
        for (int i = (int)GridPos.x; i < (int)GridPos.x + obstacleW; i++)
        {
            for (int j = (int)GridPos.y; j < (int)GridPos.y + obstacleH; j++)
            {
                SkatingManager.instance().MeshGridData[i, j].isHinder = false;
            }
        }
    }
}

/*
 * Runs a multi-level line-connecting puzzle whose levels are the children of levelRoot.
 * LoadLevelData numbers each level's grids into rows and columns and collects its start-and-end
 * grids; chargeGridIsCanReach decides whether two grids join. Once every endpoint lies on a line,
 * GameCharge starts LevelUp, which clears the lines, slides the level away and loads the next or
 * finishes the game. Skipping finishes the same game through GameManager with a false flag instead
 * of true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Util;
using DG.Tweening;
using UnityEngine.UI;

public class LianXianManager : MonoBehaviour
{
   [HideInInspector]
   public bool isGameOver = false;

   public Transform levelRoot;
   private int levelIndex;
   /// <summary>
   /// Lines of the current level by string key; each Line's containGrid holds grid indices.
   /// </summary>
   public Dictionary<string, Line> lines;
   private LianXianGrid[] curLevelGrids;
   /// <summary>
   /// Indices of the current level's startAndEnd grids.
   /// </summary>
   private List<int> curLevelSNindex;
   public int curlevelMaxCol;
   public int curlevelMaxRow;

   private static LianXianManager _instance;
   public static LianXianManager instance()
   {
      return _instance;
   }
   private void Awake()
   {
      // The last instance to wake wins; instance() returns null before any Awake.
      _instance = this;
      lines = new Dictionary<string, Line>();
      curLevelSNindex = new List<int>();
   }

   // Start is called before the first frame update
   void Start()
   {
      // An already finished game is marked over but still loads its first level; the Skip button
      // shows only for unfinished games, always on mobile and on Windows only in juqing
      // difficulty.
      if (Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)gameObject.GetComponent<FirstPersonScene>().sgid).ToString()))
      {
         isGameOver = true;
      }
      else
      {
         if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.MetroPlayerARM)
         {
            transform.Find("HUD").Find("Skip").gameObject.SetActive(true);
         }
         else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
         {
            if (Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
               transform.Find("HUD").Find("Skip").gameObject.SetActive(true);
            }
         }
      }

      LoadLevelData(levelRoot.GetChild(0));
   }

   // Update is called once per frame
   void Update()
   {
      
   }

   /// <summary>
   /// 游戏判断关卡是否完成
   /// </summary>
   public void GameCharge()
   {
      int endGrids = 0;
      // Each endpoint adds one per line containing it; the level counts as solved when the total
      // equals the endpoint count, e.g. four endpoints each on one line give 4.
      foreach (var item in curLevelSNindex)
      {
         foreach (var item1 in lines)
         {
            if (item1.Value.containGrid.Contains(item))
            {
               endGrids++;
            }
         }
      }

      if (endGrids == curLevelSNindex.Count)
      {
         StartCoroutine(LevelUp());
      }
   }

   /// <summary>
   /// 进入下一关
   /// </summary>
   /// <returns></returns>
   private IEnumerator LevelUp()
   {
      yield return new WaitForSeconds(0.5f);
      // 将线全部删掉
      foreach (var item in GameObject.FindObjectsOfType<LineRenderer>())
      {
         Destroy(item.gameObject);
      }
      levelRoot.GetChild(levelIndex).DOLocalMoveY(20, 2).OnComplete(() =>
      {
         levelIndex++;
         
         // Activates only the next level, deactivates all others and loads it; past the last child
         // the game passes.
         if (levelIndex <= levelRoot.childCount - 1)
         {
            for (int i = 0; i < levelRoot.childCount; i++)
            {
               if (i == levelIndex)
               {
                  levelRoot.GetChild(levelIndex).gameObject.SetActive(true);
                  LoadLevelData(levelRoot.GetChild(levelIndex));
               }
               else
               {
                  levelRoot.GetChild(i).gameObject.SetActive(false);
               }
            }
         }
         else
         {
            GamePass();
         }
      });
   }

   /// <summary>
   /// 刷新关卡数据
   /// </summary>
   private void LoadLevelData(Transform level)
   {
      curLevelSNindex.Clear();
      lines.Clear();

      string[] name = level.name.Split('_');
      // Both counts come from the part after the first underscore, so levels are square: a level
      // named X_4 gives 4 columns and 4 rows, and int.Parse throws if that part is missing or not
      // a number.
      curlevelMaxCol = int.Parse(name[1]);
      curlevelMaxRow = int.Parse(name[1]);

      int ind = 0;
      int col = 0;
      int row = 0;
      curLevelGrids = level.GetComponentsInChildren<LianXianGrid>();
      // Grids are numbered in GetComponentsInChildren order, row by row: with 4 columns the grid
      // at index 5 gets col 1, row 1.
      foreach (var item in curLevelGrids)
      {
         item.index = ind;
         item.col = col;
         item.row = row;
         if (item.type == LianXianGrid.Type.startAndEnd)
         {
            curLevelSNindex.Add(item.index);
         }
         ind++;
         col++;
         if (col == curlevelMaxCol)
         {
            row++;
            col = 0;
         }
      }
   }

   /// <summary>
   /// 检测两个格子是否可以连通起来
   /// </summary>
   /// <param name="tarGrid"></param>
   /// <returns></returns>
   public bool chargeGridIsCanReach(LianXianGrid curGrid, LianXianGrid tarGrid)
   {
      if (tarGrid.row == curGrid.row)
      {
         // Two grids connect only when orthogonally adjacent and open toward each other: a target
         // one column left needs left on the current grid and right on the target; a higher row
         // number pairs with the up flag.
         if (tarGrid.col == curGrid.col - 1 && (curGrid.passDir & ConstPara.mazeGrid.left) == ConstPara.mazeGrid.left && (tarGrid.passDir & ConstPara.mazeGrid.right) == ConstPara.mazeGrid.right)
         {
            return true;
         }
         else if (tarGrid.col == curGrid.col + 1 && (curGrid.passDir & ConstPara.mazeGrid.right) == ConstPara.mazeGrid.right && (tarGrid.passDir & ConstPara.mazeGrid.left) == ConstPara.mazeGrid.left)
         {
            return true;
         }
      }
      else if (tarGrid.col == curGrid.col)
      {
         if (tarGrid.row == curGrid.row + 1 && (curGrid.passDir & ConstPara.mazeGrid.up) == ConstPara.mazeGrid.up && (tarGrid.passDir & ConstPara.mazeGrid.down) == ConstPara.mazeGrid.down)
         {
            return true;
         }
         else if (tarGrid.row == curGrid.row - 1 && (curGrid.passDir & ConstPara.mazeGrid.down) == ConstPara.mazeGrid.down && (tarGrid.passDir & ConstPara.mazeGrid.up) == ConstPara.mazeGrid.up)
         {
            return true;
         }
      }

      // The same grid, a diagonal or a distant target falls through to false.
      return false;
   }

   public void OnClickGameSkip()
   {
      if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
      {
         if (Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
         {
            GameSkip();
         }
      }
      else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.MetroPlayerARM)
      {
         // On mobile, skipping goes through a reward ad carrying the gameSkip award type and this
         // scene's sgid; on Windows it is immediate but only in juqing difficulty.
         List<System.Object> ls = new List<System.Object>();
         ls.Add(ConstPara.adAwardType.gameSkip);
         ls.Add(gameObject.GetComponent<FirstPersonScene>().sgid);
         AdvertisingManager.instance().OnClickRewardVideoAD(ls);
      }
   }

   public void GameSkip()
   {
      isGameOver = true;
      transform.Find("HUD").Find("Skip").gameObject.SetActive(false);
      GameManager.instance().FinishGame(gameObject.GetComponent<FirstPersonScene>().sgid, false);
   }

   private void GamePass()
   {
      isGameOver = true;
      GameManager.instance().FinishGame(gameObject.GetComponent<FirstPersonScene>().sgid, true);
   }
}

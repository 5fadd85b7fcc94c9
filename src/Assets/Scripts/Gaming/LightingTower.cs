/*
 * Drives one lighting tower whose stone board the player raises step by step; reaching the top
 * activates the tower in the save data, after which the board slides back down. OnTriggerEnter2D
 * and OnTriggerExit2D open and close the raise control while the player is in range and the boss
 * is shown, routing clicks to OnClickHangUp through the HUD button or the shared mobile interact
 * button. OnClickHangUp chains short upward tweens and, at the top, writes the save and calls
 * updateShow, which also runs on enable to resume the descent from saved state. Update mirrors
 * save state onto the two fire objects each frame.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Game.Util;

public class LightingTower : MonoBehaviour
{
   /// <summary>
   /// Key of this tower in the save's activeLightTower and strengthen lists; the activation path
   /// also compares it against four fixed scene ids.
   /// </summary>
   public string ltid;
   /// <summary>
   /// Written into activeLightTower[ltid] on activation; updateShow treats activeStillTime minus
   /// the saved value as elapsed time.
   /// </summary>
   public int activeStillTime = 300; // 5分钟

   public Transform stoneBoard;
   public GameObject activeLight;
   public GameObject fireLight;
   public GameObject fireGloden;
   public GameObject HUD;
   public Button hangUpBtn;

   /// <summary>
   /// True while the tower counts as lit; on Windows it keeps trigger enter and exit from toggling
   /// the HUD.
   /// </summary>
   private bool isActive = false;

   /// <summary>
   /// Board travel range on local Y; the 2.4 gap between these bounds is the constant in
   /// updateShow's descent time.
   /// </summary>
   float stoneBoardMinPos = -1.4f;
   float stoneBoardMaxPos = 1f;

   public float hangUpSpeed = 0.2f;

   /// <summary>
   /// Holds only the latest click's upward tween; the descent tween started in updateShow is not
   /// stored here.
   /// </summary>
   private Tweener hangUpAnim;

   // Start is called before the first frame update
   void Start()
   {
      
   }

   private void OnEnable()
   {
      updateShow();
   }

   // Update is called once per frame
   void Update()
   {
      if (Singleton<DataManager>.Instance.save != null)
      {
         // While the tower is active the flame always shows, golden if strengthened; otherwise a
         // flame appears only while the boss is shown.
         if (Singleton<DataManager>.Instance.save.activeLightTower.ContainsKey(ltid) && Singleton<DataManager>.Instance.save.activeLightTower[ltid] > 0)
         {
            if (Singleton<DataManager>.Instance.save.strengthenLightingPower.Contains(ltid))
            {
               fireLight.SetActive(false);
               fireGloden.SetActive(true);
            }
            else
            {
               fireLight.SetActive(true);
               fireGloden.SetActive(false);
            }
         }
         else
         {
            if (Singleton<DataManager>.Instance.save.strengthenLightingPower.Contains(ltid))
            {
               fireLight.SetActive(false);
               fireGloden.SetActive(Singleton<DataManager>.Instance.save.isShowBoss);
            }
            else
            {
               fireGloden.SetActive(false);
               fireLight.SetActive(Singleton<DataManager>.Instance.save.isShowBoss);
            }
         }
      }
   }

   private void updateShow()
   {
      // A missing key and a value of zero or less both leave the tower unlit and the board where
      // it is.
      if (Singleton<DataManager>.Instance.save.activeLightTower.ContainsKey(ltid))
      {
         if (Singleton<DataManager>.Instance.save.activeLightTower[ltid] > 0)
         {
            activeLight.SetActive(true);
            isActive = true;
            // The board drops 0.008 units per second, so the full 2.4 span takes 300 seconds.
            // Example with 200 saved: time 100, changeValue 0.8, board placed at y 0.2, and the
            // remaining 1.6 down to -1.4 takes 200 seconds before OnComplete turns the light off.
            float speed = 0.008f;
            int time = activeStillTime - Singleton<DataManager>.Instance.save.activeLightTower[ltid];
            float changeValue = speed * time;
            stoneBoard.localPosition = new Vector3(stoneBoard.localPosition.x, 1 - changeValue, stoneBoard.localPosition.z);
            float activeTime = (2.4f - changeValue) / speed;
            stoneBoard.DOLocalMoveY(stoneBoardMinPos, activeTime).OnComplete(() => {
               isActive = false;
               activeLight.SetActive(false);
            });
         }
         else
         {
            isActive = false;
            activeLight.SetActive(false);
         }
      }
      else
      {
         isActive = false;
         activeLight.SetActive(false);
      }
   }

   public void OnClickHangUp()
   {
      // Kill(false) stops the previous step without completing it, so its OnComplete never runs;
      // the new target is computed from wherever the board has got to, not from the old target.
      if (hangUpAnim != null)
      {
         hangUpAnim.Kill(false);
         hangUpAnim = null;
      }

      float changePos = stoneBoard.localPosition.y + hangUpSpeed;

      // Once this step will reach the top, input is disabled so no further clicks queue while the
      // final tween runs; the completion handler re-enables hangUpBtn.
      if (changePos >= stoneBoardMaxPos)
      {
         if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
         {
            hangUpBtn.interactable = false;
         }
         else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.MetroPlayerARM)
         {
            Canvas_Main.instance().PlayerInteractive.interactable = false;
         }
      }
      AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, "rotateStoenBoard");
      // The clamp makes a step past the top land exactly on stoneBoardMaxPos, which the completion
      // check compares against; intermediate steps do nothing on completion.
      changePos = Mathf.Clamp(changePos, stoneBoardMinPos, stoneBoardMaxPos);
      hangUpAnim = stoneBoard.DOLocalMoveY(changePos, 1).OnComplete(() => {
         if (stoneBoard.localPosition.y >= stoneBoardMaxPos)
         {
            MainManager.instance().UpdateBoss(Vector3.zero, false, false, 90);
            if (Singleton<DataManager>.Instance.save.activeLightTower.ContainsKey(ltid))
            {
               // Sets or overwrites the remaining value with the full activeStillTime, so
               // reactivating restarts the timer.
               Singleton<DataManager>.Instance.save.activeLightTower[ltid] = activeStillTime;
            }
            else
            {
               Singleton<DataManager>.Instance.save.activeLightTower.Add(ltid, activeStillTime);
            }
            // A strengthened tower awards its interaction point once:
            // activeStrengthenLightingPower records the tower so later activations skip this
            // block.
            if (Singleton<DataManager>.Instance.save.strengthenLightingPower.Contains(ltid) && !Singleton<DataManager>.Instance.save.activeStrengthenLightingPower.Contains(ltid))
            {
               Singleton<DataManager>.Instance.save.activeStrengthenLightingPower.Add(ltid);
               if (ltid == "Scene_3_16")
               {
                  MainManager.instance().additiveTriggerInteractivePoint("579");
               }
               else if (ltid == "Scene_3_19")
               {
                  MainManager.instance().additiveTriggerInteractivePoint("580");
               }
               else if (ltid == "Scene_3_18")
               {
                  MainManager.instance().additiveTriggerInteractivePoint("581");
               }
               else if (ltid == "Scene_3_17")
               {
                  MainManager.instance().additiveTriggerInteractivePoint("582");
               }
            }
            hangUpBtn.interactable = true;
            // Closes the raise control: on Windows by hiding the HUD, on mobile by returning the
            // shared interact button to the player's default handler.
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
               HUD.SetActive(false);
            }
            else if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.MetroPlayerARM)
            {
               Canvas_Main.instance().PlayerInteractive.interactable = false;
               Canvas_Main.instance().PlayerInteractive.onClick.RemoveAllListeners();
               Canvas_Main.instance().PlayerInteractive.onClick.AddListener(PlayerManager.Instance.ButInteractive);
            }
            Canvas_Main.instance().MaskFlash.SetActive(true);
            activeLight.SetActive(true);
            isActive = true;

            // With the save value just set to activeStillTime, updateShow computes elapsed time 0,
            // places the board at y 1 and starts the full 300-second descent.
            updateShow();
            if (TutorialsManager.instance().isTutorials)
            {
               TutorialsManager.instance().TutorialsEnd();
            }
         }
      });
   }

   private void OnTriggerEnter2D(Collider2D collider)
   {
      switch (collider.gameObject.tag)
      {
         case "Player":
            // Everything here needs the boss shown; otherwise only the HUD is hidden.
            if (Singleton<DataManager>.Instance.save.isShowBoss)
            {
               Vector3 tarPos = new Vector3(transform.position.x, PlayerManager.Instance.transform.position.y, 0);
               BossManager.instance().BossAnimatorMove(tarPos, "boss0_idle", BossManager.instance().baseSpeed, BossManager.instance().moveEnd);
               // Holding tool 144 on arrival strengthens this tower once, switching to the golden
               // flame at once rather than waiting for Update.
               if (Singleton<DataManager>.Instance.player.gainedTools.Contains("144") && !Singleton<DataManager>.Instance.save.strengthenLightingPower.Contains(ltid))
               {
                  Singleton<DataManager>.Instance.save.strengthenLightingPower.Add(ltid);
                  fireLight.SetActive(false);
                  fireGloden.SetActive(true);
               }
               if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
               {
                  if (!isActive)
                  {
                     HUD.SetActive(true);
                  }
               }
               else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.MetroPlayerARM)
               {
                  // The shared interact button is rebound to this tower; listeners are cleared
                  // first so only one handler fires.
                  Canvas_Main.instance().PlayerInteractive.interactable = true;
                  Canvas_Main.instance().PlayerInteractive.onClick.RemoveAllListeners();
                  Canvas_Main.instance().PlayerInteractive.onClick.AddListener(OnClickHangUp);
               }
            }
            else
            {
               HUD.SetActive(false);
            }
            break;
      }
   }

   private void OnTriggerStay2D(Collider2D collider)
   {
      switch (collider.gameObject.tag)
      {
         case "Player":
            break;
      }
   }

   private void OnTriggerExit2D(Collider2D collider)
   {
      switch (collider.gameObject.tag)
      {
         case "Player":
            if (Singleton<DataManager>.Instance.save.isShowBoss)
            {
               if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
               {
                  // A lit tower's HUD is left as is on exit, while the mobile path always restores
                  // the default interact handler.
                  if (!isActive)
                  {
                     HUD.SetActive(false);
                  }
               }
               else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.MetroPlayerARM)
               {
                  Canvas_Main.instance().PlayerInteractive.interactable = false;
                  Canvas_Main.instance().PlayerInteractive.onClick.RemoveAllListeners();
                  Canvas_Main.instance().PlayerInteractive.onClick.AddListener(PlayerManager.Instance.ButInteractive);
               }
            }
            break;
      }
   }
}

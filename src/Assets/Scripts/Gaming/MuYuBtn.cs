/*
 * Shows the MuYuCD cooldown button, visible and clickable only in first-person mode once tool 23
 * is held, with a countdown label fed by the MuYuCD update event and, on Android and
 * MetroPlayerARM, a reward-ad button for the cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.Util;

public class MuYuBtn : MonoBehaviour
{
   public Text timeText;
   public Button btn;
   public CanvasGroup group;
   public GameObject ADBtn;

   // Start is called before the first frame update
   void Start()
   {
      
   }

   private void OnEnable()
   {
      // Subscribes, then draws the current value so the label is right immediately; OnDisable
      // removes the handler, skipping it when no save exists.
      Singleton<DataManager>.Instance.save.MuYuCD.update += UpdateTimeTextShow;
      UpdateTimeTextShow(Singleton<DataManager>.Instance.save.MuYuCD.getValue());
      if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.MetroPlayerARM)
      {
         ADBtn.SetActive(true);
      }
      else
      {
         ADBtn.SetActive(false);
      }
   }

   private void OnDisable()
   {
      if (Singleton<DataManager>.Instance.save != null)
      {
         Singleton<DataManager>.Instance.save.MuYuCD.update -= UpdateTimeTextShow;
      }
   }

   public void onClickAD()
   {
      // The ad manager receives the award type as the first list entry.
      List<System.Object> ls = new List<System.Object>();
      ls.Add(ConstPara.adAwardType.muyuCD);
      AdvertisingManager.instance().OnClickRewardVideoAD(ls);
   }

   // Update is called once per frame
   void Update()
   {
      if (Singleton<DataManager>.Instance.save != null && Singleton<DataManager>.Instance.player != null)
      {
         if (Singleton<DataManager>.Instance.save.sceneType == ConstPara.GameMode.firstPerson && Singleton<DataManager>.Instance.player.gainedTools.Contains("23"))
         {
            btn.enabled = true;
            group.alpha = 1;
            // Each frame only toggles the label's visibility; its text is written solely by
            // UpdateTimeTextShow.
            if (Singleton<DataManager>.Instance.save.MuYuCD.getValue() > 0)
            {
               timeText.gameObject.SetActive(true);
            }
            else
            {
               timeText.gameObject.SetActive(false);
            }
         }
         else
         {
            btn.enabled = false;
            group.alpha = 0;
            timeText.gameObject.SetActive(false);
         }
      }
   }

   private void UpdateTimeTextShow(int value)
   {
      if (value > 0)
      {
         timeText.gameObject.SetActive(true);
         // Minutes and seconds without zero padding: 65 shows as 1:5.
         timeText.text = (value / 60).ToString() + ":" + (value % 60).ToString();
      }
      else
      {
         timeText.gameObject.SetActive(false);
      }
   }
}

/*
 * Shows a panel when OpenRewardVideo is dispatched and hides it through the button at
 * Panel/AD/Close. It follows the same Awake and OnDestroy registration steps as the other ad
 * canvases.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarlaDex
{
    public class UiCanvas_RewardVideo : MonoBehaviour,IClientEventListener
    {
        Button BtnClose;
        private void Awake()
        {
            GlobalObject<EventManager>.Instance.RegisterClientEventListener(ClientEventType.OpenRewardVideo, this);
            BtnClose = this.transform.Find("Panel/AD/Close").GetComponent<Button>();
            this.GetComponent<CanvasGroup>().alpha = 1;
            BtnClose.onClick.AddListener(() => { OnClickClose(); });
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            GlobalObject<EventManager>.Instance.UnRegisterClientEventListener(ClientEventType.OpenRewardVideo, this);
        }


        void OnClickClose()
        {
            // The close button is the only way out, so every close reports to GarlaDexManager's
            // interface with "1" before the panel hides.
            GarlaDexManager._garlaDexInterface.OnRewardVideo("1");
            this.gameObject.SetActive(false);
        }

        public void OnClientEventHandler(ClientEventType type, params object[] param)
        {
            if (type == ClientEventType.OpenRewardVideo)
            {
                this.gameObject.SetActive(true);
            }
        }
    }
}

/*
 * Registers for OpenBigNative to show itself and HidenBigNative to hide, and also hides through
 * the button found at Panel/AD/Close. In Awake it sets the CanvasGroup alpha to 1 and then
 * deactivates, so it stays hidden until an open event, and it unregisters both types in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarlaDex
{
    public class UiCanvas_BigNative : MonoBehaviour,IClientEventListener
    {
        Button BtnClose;
        private void Awake()
        {
            GlobalObject<EventManager>.Instance.RegisterClientEventListener(ClientEventType.OpenBigNative, this);
            GlobalObject<EventManager>.Instance.RegisterClientEventListener(ClientEventType.HidenBigNative, this);
            BtnClose = this.transform.Find("Panel/AD/Close").GetComponent<Button>();
            this.GetComponent<CanvasGroup>().alpha = 1;
            BtnClose.onClick.AddListener(() => { OnClickClose(); });
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            GlobalObject<EventManager>.Instance.UnRegisterClientEventListener(ClientEventType.OpenBigNative, this);
            GlobalObject<EventManager>.Instance.UnRegisterClientEventListener(ClientEventType.HidenBigNative, this);
        }

        void OnClickClose()
        {
            this.gameObject.SetActive(false);
        }


        /// <summary>
        /// Any other event type is ignored, and hiding goes through the same path as the close
        /// button.
        /// </summary>
        public void OnClientEventHandler(ClientEventType type, params object[] param)
        {
            if (type == ClientEventType.OpenBigNative)
            {
                this.gameObject.SetActive(true);
            }
            else if (type == ClientEventType.HidenBigNative)
            {
                OnClickClose();
            }

        }
    }
}

/*
 * Sets its CanvasGroup alpha to 1 and hides itself in Awake, shows itself when OpenInters is
 * dispatched, and hides again through the button at Panel/AD/Close. It registers only for
 * OpenInters, so that button is its only way to close.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarlaDex
{
    public class UiCanvas_Inters : MonoBehaviour,IClientEventListener
    {
        Button BtnClose;
        private void Awake()
        {
            GlobalObject<EventManager>.Instance.RegisterClientEventListener(ClientEventType.OpenInters, this);
            // Find returns null if the path is missing, and GetComponent then throws, so the
            // prefab must contain this child.
            BtnClose = this.transform.Find("Panel/AD/Close").GetComponent<Button>();
            this.GetComponent<CanvasGroup>().alpha = 1;
            BtnClose.onClick.AddListener(() => { OnClickClose(); });
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            GlobalObject<EventManager>.Instance.UnRegisterClientEventListener(ClientEventType.OpenInters, this);
        }

        public void OnClickClose()
        {
            this.gameObject.SetActive(false);
        }


        public void OnClientEventHandler(ClientEventType type, params object[] param)
        {
            if (type == ClientEventType.OpenInters)
            {
                this.gameObject.SetActive(true);
            }
        }
    }
}

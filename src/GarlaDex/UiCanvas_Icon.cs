/*
 * Places an icon panel by fractions of the canvas size when OpenIcon is dispatched, and hides it
 * on HiddenIcon or its close button. Init stores the canvas's bottom-right corner, in anchored
 * units, in EndRectTransform, and OpenIcon scales that corner by two fractions to position
 * IconRectTransform. Init therefore has to run before the first OpenIcon, once the canvas has its
 * final size.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GarlaDex
{
    public class UiCanvas_Icon : MonoBehaviour, IClientEventListener
    {
        public Button BtnClose;
        public RectTransform IconRectTransform;

        public RectTransform EndRectTransform;
        public RectTransform canvasRectTransform;
        private void Awake()
        {
            GlobalObject<EventManager>.Instance.RegisterClientEventListener(ClientEventType.OpenIcon, this);
            GlobalObject<EventManager>.Instance.RegisterClientEventListener(ClientEventType.HiddenIcon, this);
            BtnClose.onClick.AddListener(() => { OnClickClose(); });
            this.GetComponent<CanvasGroup>().alpha = 1;
            this.gameObject.SetActive(false);
        }
        public void Init()
        {
            
            Debug.Log(canvasRectTransform.rect.width + "  " + canvasRectTransform.rect.height);
            // For a 1080 by 1920 canvas this sets the end point to (1080, -1920).
            EndRectTransform.anchoredPosition = new Vector2(canvasRectTransform.rect.width, -canvasRectTransform.rect.height);
        }
        private void OnDestroy()
        {
            GlobalObject<EventManager>.Instance.UnRegisterClientEventListener(ClientEventType.OpenIcon, this);
            GlobalObject<EventManager>.Instance.UnRegisterClientEventListener(ClientEventType.HiddenIcon, this);
        }
        public void OnEnable()
        {
           
        }
        public void OnClickClose()
        {
            this.gameObject.SetActive(false);
        }
        public void OnClientEventHandler(ClientEventType type, params object[] param)
        {
            if(type == ClientEventType.OpenIcon)
            {
                // Both arguments must be boxed floats: a boxed int or double throws
                // InvalidCastException, and fewer than two arguments throw
                // IndexOutOfRangeException. With (0.5, 0.25) and the example end point, the icon
                // lands at (540, -480).
                float a = (float)param[0];
                float b = (float)param[1];
                float x = a * EndRectTransform.anchoredPosition.x;
                float y = b * EndRectTransform.anchoredPosition.y;
                IconRectTransform.anchoredPosition = new Vector2(x, y);
                this.gameObject.SetActive(true);
            }else if(type == ClientEventType.HiddenIcon)
            {
                OnClickClose();
            }


        }

    }
}

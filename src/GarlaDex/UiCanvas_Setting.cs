/*
 * A settings panel that registers for OpenSettingPanel, shows itself on that event and hides
 * through BtnClose. Its buttons and sign objects are assigned in the Inspector, and Awake wires
 * each button to a handler before hiding the object. Each activation runs OnEnable, which calls
 * show and through it ShowSound and ShowVertial.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarlaDex
{
    public class UiCanvas_Setting : MonoBehaviour,IClientEventListener
    {
        public Button BtnClose;
        public Button BtnToggleSound;
        public Button BtnToggleVertial;
        public GameObject ObjSoundSign;
        public GameObject ObjVertialSign;
        private void Awake()
        {
            GlobalObject<EventManager>.Instance.RegisterClientEventListener(ClientEventType.OpenSettingPanel, this);
            BtnClose.onClick.AddListener(() => { OnClickClose(); });
            BtnToggleSound.onClick.AddListener(() => { OnClickToggleSound(); });
            BtnToggleVertial.onClick.AddListener(() => { OnClickToggleVertial(); });
            GetComponent<CanvasGroup>().alpha = 1;
            gameObject.SetActive(false);
        }

        void ShowSound()
        {
        }

        void ShowVertial()
        {
        }

        private void OnDestroy()
        {
            BtnClose.onClick.RemoveAllListeners();
            GlobalObject<EventManager>.Instance.UnRegisterClientEventListener(ClientEventType.OpenSettingPanel, this);
        }

        /// <summary>
        /// Runs each time the panel becomes active, including through OnClientEventHandler, so show
        /// repeats on every opening.
        /// </summary>
        public void OnEnable()
        {
            show();
        }

        public void show()
        {
            Debug.Log("show");

            ShowSound();
            ShowVertial();
        }

        void OnClickToggleSound()
        {
        }

        void OnClickToggleVertial()
        {
        }

        public void OnClickClose()
        {
            this.gameObject.SetActive(false);
        }

        public void OnClientEventHandler(ClientEventType type, params object[] param)
        {
            if (type == ClientEventType.OpenSettingPanel)
            {
                this.gameObject.SetActive(true);
            }
        }
    }
}

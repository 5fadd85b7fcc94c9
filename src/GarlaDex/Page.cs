/*
 * Tab-style page switching over the shared EventManager. A BtnPage click dispatches ShowPagePanel
 * with its Index, and every registered BtnPage and Page compares that index with its own. The
 * matching page becomes active and the matching button shows its selected marker; all others hide.
 * Listeners register in Awake and unregister in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace GarlaDex
{
    public class BtnPage : MonoBehaviour , IClientEventListener
    {
        public int Index;
        Button Btn;

        public GameObject ObjSelected;

        void Awake()
        {
            GlobalObject<EventManager>.Instance.RegisterClientEventListener(ClientEventType.ShowPagePanel, this);
            Btn = GetComponent<Button>();
            Btn.onClick.AddListener(() => { this.OnClickBtn(); });
        }

        void OnDestroy()
        {
            GlobalObject<EventManager>.Instance.UnRegisterClientEventListener(ClientEventType.ShowPagePanel, this);
        }

        void OnClickBtn()
        {
            GlobalObject<EventManager>.Instance.DispatchClientEvent(ClientEventType.ShowPagePanel, Index);
        }

        public void OnClientEventHandler(ClientEventType type, params Object[] param)
        {
            if (type == ClientEventType.ShowPagePanel)
            {
                // The first parameter must be a boxed int, or the cast throws. Index values must
                // be unique within a group, since every page and button hears the same event.
                if ((int)param[0] == Index)
                {
                    ObjSelected.SetActive(true);
                }
                else
                {
                    ObjSelected.SetActive(false);
                }
            }
        }
    }

    public class Page : MonoBehaviour , IClientEventListener
    {
        public int Index;

        void Awake()
        {
            GlobalObject<EventManager>.Instance.RegisterClientEventListener(ClientEventType.ShowPagePanel, this);
            // The page hides itself right after registering and stays registered while inactive,
            // so the event can reopen it. Awake runs only once an object has been active, so a
            // Page that starts disabled in the scene never registers.
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            GlobalObject<EventManager>.Instance.UnRegisterClientEventListener(ClientEventType.ShowPagePanel, this);
        }

        // Start is called before the first frame update
        void Start()
        {
        }

        public void OnClientEventHandler(ClientEventType type, params Object[] param)
        {
            if (type == ClientEventType.ShowPagePanel)
            {
                if ((int)param[0] == Index)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}

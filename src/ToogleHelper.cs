/*
 * Two-state toggle button. Each click flips IsSelected, redraws the view and dispatches an event
 * through EventManager: SelectVideo when turned on, SelectNoVideo when turned off. OnEnable
 * redraws from the current IsSelected, so the view matches the state whenever the object is shown.
 */
using GarlaDex;
using UnityEngine;
using UnityEngine.UI;

public class ToogleHelper : MonoBehaviour
{
    public GameObject BtnClaim;
    public GameObject BtnClose;
    public Button BtnToggle;
    public GameObject ObjSign;
    public bool IsSelected;
    // Start is called before the first frame update
    void Start()
    {
        BtnToggle.onClick.AddListener(() =>
        {
            OnClickBtnToggle();
        });
    }

    private void OnEnable()
    {
        ShowToggle();
    }
    
    private void OnClickBtnToggle()
    {
        if (IsSelected==true)
        {
            IsSelected = false;
            ShowToggle();
            EventManager.Instance.DispatchClientEvent(GarlaDex.ClientEventType.SelectNoVideo);
        }
        else
        {
            IsSelected = true;
            ShowToggle();
            EventManager.Instance.DispatchClientEvent(GarlaDex.ClientEventType.SelectVideo);
            
        }
    }

    private void ShowToggle()
    {
        // Selected shows BtnClaim and ObjSign and hides BtnClose; unselected shows only BtnClose.
        if (IsSelected==true)
        {
            BtnClaim.SetActive(true);
            BtnClose.SetActive(false);
            ObjSign.SetActive(true);
        }
        else
        {
            BtnClaim.SetActive(false);
            BtnClose.SetActive(true);
            ObjSign.SetActive(false);
        }
    }

    public bool GetIsSelected()
    {
        return IsSelected;
    }
}

/*
 * Each frame, unlocks the interaction point lying under this object's position. A collider there
 * tagged InpCanNotUse is retagged InteractPoint and, if passive, starts its interaction. When
 * nothing is there, or this object is disabled, the igs entries are tagged InpCanNotUse again.
 */
using UnityEngine;

/// <summary>
/// 射魂灯
/// </summary>
public class SheHunLight : MonoBehaviour
{
    
    [HideInInspector]
    public InteractPoint[] igs;

    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnDisable()
    {
        for (int i = 0; i < igs.Length; i++)
        {
            if (igs[i] != null)
            {
                igs[i].tag = "InpCanNotUse";
            }
        }
    }

    void Update()
    {
        // Checks pause while a stage is active or while saved power is zero or less; with no save
        // loaded, power is not checked.
        if (StageManager.instance().stage != null)
        {
            return;
        }
        if (DataManager.Instance.save != null)
        {
            if (DataManager.Instance.save.shehunLightCurentPower <= 0)
            {
                return;
            }
        }
        
        checkLightLine();
    }

    /// <summary>
    /// 检测光线路线
    /// </summary>
    public void checkLightLine()
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.zero, 1000);
        if (hit.collider != null)
        {
            if (hit.collider.tag == "InpCanNotUse")
            {
                // Retagging first means a passive interaction starts once per unlock rather than
                // every frame.
                hit.collider.tag = "InteractPoint";
                InteractPoint ip = hit.collider.GetComponent<InteractPoint>();
                if (ip.modle.type == InteractiveModle.interactiveType.passive)
                {
                    ip.StartInteract();
                }
            }
        }
        else
        {
            for (int i = 0; i < igs.Length; i++)
            {
                if (igs[i] != null)
                {
                    igs[i].tag = "InpCanNotUse";
                }
            }
        }
    }

    
}

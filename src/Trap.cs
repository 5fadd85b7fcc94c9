/*
 * Fires one randomly chosen attack area when TrapTrigger is called, and lets the attack's harm be
 * turned on or off through setTrapEffect.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
    public GameObject checkBox;
    public Transform atkRoot;
    private TrapAtk curentTrap;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void TrapTrigger()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, "TrapTrigger");
        checkBox.GetComponent<BoxCollider2D>().enabled = false;
        // The int Random.Range excludes its maximum, so the area is area_0, area_1 or area_2; x is
        // a float within 2 units either side of the trap.
        int dm = Random.Range(0, 3);
        string n = "area_" + dm;
        Transform a = atkRoot.Find(n);
        if (a != null)
        {
            a.gameObject.SetActive(true);
            float x = Random.Range(transform.position.x - 2, transform.position.x + 2);
            a.transform.position = new Vector3(x, a.transform.position.y, a.transform.position.z);
            curentTrap = a.GetComponent<TrapAtk>();
        }
    }
    /// <summary>
    /// Needs TrapTrigger to have found an area first, since curentTrap is unset until then;
    /// bool.Parse accepts "true" or "false" in any case.
    /// </summary>
    public void setTrapEffect(string isEffect)
    {
        curentTrap.isAtkEffect = bool.Parse(isEffect);
    }
    public void des()
    {
        if(gameObject != null)
        {
            Destroy(gameObject);
        }
    }
}

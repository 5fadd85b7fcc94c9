using UnityEngine;

public class PlayerRoleWalk : MonoBehaviour
{
    public ConstPara.RoleWalk roleWalk;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
}

using UnityEngine;

public class StonePictureGrid : MonoBehaviour
{
    /// <summary>
    /// gid matches the setFuZiPos key. tid is empty while the grid holds no tool.
    /// </summary>
    public string gid;
    [HideInInspector]
    public string tid;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

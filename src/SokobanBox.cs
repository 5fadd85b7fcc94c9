using UnityEngine;

public class SokobanBox : MonoBehaviour
{
    public Vector2 StartRange;
    public Vector2 sliderRange;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

using UnityEngine;

public class Offering : MonoBehaviour
{
    public int id = -1;
    public int PlateID;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}

/*
 * Mirrors WeatherManager's isFlame onto the Flame object every frame while this component is
 * enabled. isplay is raised in OnEnable and cleared in OnDisable and OnDestroy.
 */
using UnityEngine;

public class WindowGrilleManager : MonoBehaviour
{
    private bool isplay = false;
    public GameObject Flame;
    private static WindowGrilleManager _instance;
    public static WindowGrilleManager instance()
    {
        return _instance;
    }
    private void Awake()
    {
        _instance = this;
    }
    private void OnEnable()
    {
        isplay = true;
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (isplay)
        {
            // Polled each frame, so the flame follows weather changes within one frame.
            Flame.SetActive(WeatherManager.instance().isFlame);
        }
    }
    private void OnDisable()
    {
        isplay = false;
    }
    private void OnDestroy()
    {
        isplay = false;
    }
}

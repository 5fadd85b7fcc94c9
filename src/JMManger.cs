using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The instance is set in Awake; Instance is null before that and holds the last one woken.
/// </summary>
public class JMManger : MonoBehaviour
{
    //执行实例
    private static JMManger instance;
    public GameObject CamerasManager;
    public GameObject LookObject;

    //访问实例
    public static JMManger Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

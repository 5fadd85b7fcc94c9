/*
 * Keeps the first Helper component alive across scene loads, and any later Helper component is
 * destroyed immediately in its Awake.
 */
using DG.Tweening;
using LitJson;
using GarlaDex;
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace GarlaDex
{
    public class Helper : MonoBehaviour
    {
         static Helper Instance;


        void Awake()
        {
            if (Instance == null)
            {          
                Instance = this;
                //防止内存出现重复实例
                DontDestroyOnLoad(this.gameObject);
            }
            else
            {
                DestroyImmediate(this);
            }
        }

        public void Init()
        {

        }
    }
}

/*
 * Config table base; ConfigerManager.LoadData calls Init after each successful deserialization.
 */
using System;
using UnityEngine;
using ProtoBuf;

/// <summary>
/// 代表一个Excel文件
/// </summary>
[Serializable]
public class ExcelBase
{
    public virtual void Init()
    {
        
    }



}

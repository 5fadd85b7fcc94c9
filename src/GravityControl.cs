/*
 * Gives one GameObject's Rigidbody its own gravity by adding, each physics step, the acceleration
 * that turns the global Physics.gravity into a chosen vector. The extension methods attach the
 * component on the first SetGravity call and report Physics.gravity for objects that lack it.
 */
using UnityEngine;

/// <summary>
/// 重力控制
/// </summary>
public class GravityControl : MonoBehaviour
{
    private Rigidbody _rig;

    void Start()
    {
        _rig = this.gameObject.GetComponent<Rigidbody>();
    }

    public void Set(Vector3 val)
    {
        if (_newGravity == val) return;
        // The compensation is val minus the global gravity; with global (0,-9.81,0) and val
        // (0,-4.9,0) it is (0,4.91,0), an upward push so the net acceleration equals val.
        _newGravity = val;
        //平衡值 重力反方向补偿
        _compensate = -(Physics.gravity - val);
    }

    public Vector3 Get()
    {
        return _newGravity;
    }

    //重力
    private Vector3 _newGravity = Physics.gravity;
    //补偿值
    private Vector3 _compensate = Vector3.zero;

    void FixedUpdate()
    {
        // Kinematic or sleeping bodies get no push, and a zero compensation, where val equals the
        // global gravity, skips the force.
        if (!_rig.isKinematic && !_rig.IsSleeping() && _compensate != Vector3.zero)
        {
            _rig.AddForce(_compensate, ForceMode.Acceleration);
        }
    }
}

public static class GravityControlHelper
{
    public static void SetGravity(this GameObject obj, Vector3 val)
    {
        GravityControl gravity = obj.GetComponent<GravityControl>();
        if (gravity == null)
        {
            gravity = obj.AddComponent<GravityControl>();
        }
        gravity.Set(val);
    }

    public static Vector3 GetGravity(this GameObject obj)
    {
        GravityControl gravity = obj.GetComponent<GravityControl>();
        if (gravity == null)
        {
            return Physics.gravity;
        }
        return gravity.Get();
    }
}

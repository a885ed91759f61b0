/*
 * Swings the object like a pendulum: offsetAngle follows sin(2πt/period) times maxAngle, and the
 * vector (0, -radius) is rotated by that angle, using real time unaffected by time scale.
 */
using UnityEngine;

public class LogoAnim : MonoBehaviour
{
    private Transform trans;
    public float radius = 0.15f;
    public float maxAngle = 45f;
    public float period = 2f;

    void Start()
    {
        trans = transform;
    }

    void Update()
    {
        var angle = Time.realtimeSinceStartup * Mathf.PI * 2 / period;  //计算当前时间偏移弧度值
        var offsetAngle = Mathf.Sin(angle) * (Mathf.Deg2Rad * maxAngle);         //计算最大夹角弧度值
        var offsetX = 0f;           //这里按照逆时针为正计算
        var offsetY = -radius;
        var sinVal = Mathf.Sin(offsetAngle);
        var cosVal = Mathf.Cos(offsetAngle);
        // At t = period/4 the angle is 45°, giving about (0.106, -0.106).
        var x = cosVal * offsetX - sinVal * offsetY;
        var y = sinVal * offsetX + cosVal * offsetY;
        trans.localPosition = new Vector3(x, y, 0);
    }
}

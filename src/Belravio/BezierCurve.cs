using UnityEngine;

namespace Belravio
{
    /// <summary>
    /// ベジェ曲線
    /// </summary>
    public static class BezierCurve
    {
        /// <summary>
        /// 2次ベジェ曲線上の点を返す（t=0 で p0、t=1 で p2）
        /// </summary>
        public static Vector3 BezierCurveWithVector3(float t, Vector3 p0, Vector3 p1, Vector3 p2)
        {
            float u = 1.0f - t;
            return p0 * (u * u) + p1 * (2.0f * u * t) + p2 * (t * t);
        }
    }
}

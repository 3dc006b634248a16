/*
 * Keeps one background star at a fixed offset from a camera and gives it a random scale once.
 * Setup must be called right after instantiation, because Update reads the stored camera. Start
 * then picks one uniform scale between the two public limits.
 */
using UnityEngine;

namespace GakeNeko
{
    public class BackgroundFlyer : MonoBehaviour
	{
        // 定数
        private const float CameraDistance = 5f;   // カメラからの距離

        // パブリックプロパティ
        public float flyerScaleMin;
        public float flyerScaleMax;

        // 現在のステータス
        private Camera targetCamera;                // ターゲットのカメラ
        private Vector3 initialPosition;            // 最初の位置

        // アクセサ
        public void Setup(Camera camera, Vector3 position)
        {
            targetCamera = camera;
            initialPosition = position;
        }

        // Unityコールバック
        void Start()
        {
            // スケール設定
            float baseScale = Random.Range(flyerScaleMin, flyerScaleMax);
            var localScale = new Vector3(baseScale, baseScale, baseScale);
            transform.localScale = localScale;
        }
			
		void Update()
		{
			// Each frame the star turns to face the camera, then moves to the camera minus
			// initialPosition, pushed a further 3 units along minus initialPosition. For example,
			// initialPosition (2,0,0) and camera (10,5,0) give (5,5,0).
			transform.LookAt(targetCamera.transform.position);
			Vector3 playerPos = targetCamera.transform.position - initialPosition;                  // プレイヤーの位置
			Vector3 dir = playerPos - targetCamera.transform.position;
			dir.Normalize();
            playerPos += dir * 3f;
			transform.position = playerPos;
		}
	}
}

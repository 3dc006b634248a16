/*
 * Base for stage blocks: each subclass defines what landing on it does to the player. A subclass
 * may call Bounce to start a short dip and return of this block's y position, which Update then
 * plays.
 */
using UnityEngine;

namespace GakeNeko
{
    public abstract class BaseBlock : MonoBehaviour
    {
        // 定数
        private const float bounceSpeed = 3f;   // バウンドの移動速度
        private const float bounceSize = 0.25f; // バウンドする大きさ

        // 現在のプロパティ
        private bool isBouncing;	// バウンド中
        private float bounceTime;	// バウンドの時間
        private float bounceY;		// バウンドのY座標
        private float originY;		// バウンド開始前のY座標

        // 継承先がオーバーライドして、効果を作る
        public abstract void ApplyBlockEffect(Player player);

        // Unityコールバック
        void Start()
        {
            // バウンド中
            isBouncing = false;
        }

        void Update()
        {
            if (isBouncing)
            {
                UpdateBounce();
            }
        }

        // バウンドする
        public void Bounce()
        {
            // Calling Bounce again during a bounce records the current, partly lowered y as the
            // new origin.
            isBouncing = true;
            bounceTime = 0.0f;

            // 下に行ってもどってくる。
            originY = transform.position.y;
            bounceY = originY - bounceSize;
        }

        // バウンド演出
        private void UpdateBounce()
        {
            // At a speed of 3 the bounce lasts about a third of a second.
            bounceTime += bounceSpeed * Time.deltaTime;
            // 下方向に下げる
            float ease = Interpolation.EaseOut(bounceTime);
            ease = Mathf.Clamp01(ease);
            Vector3 pos = transform.position;
            // At ease 0 the block sits 0.25 below its origin, and it rises back as ease reaches 1.
            pos.y = Mathf.Lerp(bounceY, originY, ease);
            // 時間経過
            if (bounceTime >= 1.0f)
            {
                isBouncing = false;
                // Snapping to originY makes the block end exactly where it started.
                pos.y = originY;
            }
            transform.position = pos;
        }
    }
}

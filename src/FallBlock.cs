/*
 * Trap block: landing slows the player, stops the camera, and drops a bell from five units above.
 * When the bell hits this block, physics is turned on so the block falls. Both colliders are then
 * halved in x and z so they pass through each other, and the block is destroyed five seconds
 * later.
 */
using UnityEngine;

namespace GakeNeko
{
    public class FallBlock : BaseBlock
    {
        // 定数
        private const float RemoveTime = 5.0f;					// ブロックが消えるまでの時間

        // プロパティ
        private const string colorHexString = "#A2A2A2FF";		// 色
        public GameObject bell;									// プレハブ：つるす用のベル（画像）
        private Rigidbody blockRigidbody;

        // Unityコールバック
        void Start()
        {
            // リジッドボディ取得
            blockRigidbody = GetComponent<Rigidbody>();
            // The block stays kinematic until the bell hits, so it holds still under the player.
            blockRigidbody.isKinematic = true;

            // 色
            Color color;
            // If parsing fails, the material keeps its own color.
            if (ColorUtility.TryParseHtmlString(colorHexString, out color))
                GetComponent<MeshRenderer>().material.color = color;
        }

        // 破棄前
        void OnDestroy()
        {
            // Cancels the pending OnDead call that StartFall scheduled.
            CancelInvoke();
        }

        // ブロック効果追加
        public override void ApplyBlockEffect(Player player)
        {
            player.OnTrapped();         // スピードダウン
            player.ForceStopCamera();   // カメラ固定
            AppearBell();               // ベル出現
        }

        // 落下開始
        private void StartFall()
        {
            blockRigidbody.isKinematic = false;
            // OnDead is looked up by name, so renaming the method stops the removal.
            Invoke("OnDead", RemoveTime);
        }

        // ベル出現
        private void AppearBell()
        {
            // 生成
            GameObject bellObject = GameObject.Instantiate(bell);
            // The bell is parented to the block, so destroying the block also destroys the bell.
            bellObject.transform.parent = transform;
            Vector3 pos = transform.position;
            pos.y += 5f;
            bellObject.transform.position = pos;

            // ベルにフォース追加
            Rigidbody bellRigidbody = bellObject.GetComponent<Rigidbody>();
            // Acceleration mode ignores the bell's mass.
            bellRigidbody.AddForce(new Vector3(0, -1000f, 0), ForceMode.Acceleration);
        }

        // 何かとぶつかったときの処理
        void OnCollisionEnter(Collision collision)
        {
            // ベルと当たったらブロックが落ちる処理
            if (collision.gameObject.tag == "Bell")
            {
                // Only objects tagged Bell start the fall.
                SoundManager.Instance.PlaySE(SoundManager.Instance.bellSE);
                StartFall();

                // こっちのあたり判定を小さくして、貫通させる
                BoxCollider col = gameObject.GetComponent<BoxCollider>();
                Vector3 size = col.size;
                size.x *= 0.5f;
                size.z *= 0.5f;
                col.size = size;

                // ベルのあたり判定も小さくする
                BoxCollider bellCol = (BoxCollider)collision.collider;
                // The cast needs the bell's colliding collider to be a BoxCollider and throws
                // otherwise.
                size = bellCol.size;
                size.x *= 0.5f;
                size.z *= 0.5f;
                bellCol.size = size;
            }
        }

        // 消える
        void OnDead()
        {
            GameObject.Destroy(gameObject);
        }
    }
}

/*
 * Moves the game camera through home, ready, game, stop and shake states. SetupHome places it at a
 * fixed pose, and SetupReady blends position, pitch and orthographic size from the home pose to
 * the game pose over one second. SetupGame then follows the player's jump landing point while
 * drifting along a fixed diagonal. StopMovement and OnShake lead to coasting to a halt, and a
 * shake ends in the stop state. States change only on explicit calls; the ready blend does not
 * switch to game by itself.
 */
using UnityEngine;

namespace GakeNeko
{
    public class GameCamera : MonoBehaviour
    {
        // 状態
        private enum State
        {
            Home = 0,
            Ready = 1,
            Game = 2,
            Stop = 3,
            Shake = 4,
        };

        // 定数
        private const float HomeRotateX = 25.0f;
        private const float GameRotateX = 35.0f;
        private const float CameraRotateY = 225.0f;
        private const float HomeOrthographicSize = 4.0f;
        private const float GameOrthographicSize = 7.5f;
        /// <summary>
        /// These multipliers are applied to the player's jump speed to get the follow speed.
        /// </summary>
        private const float MoveAccelNormal = 1.2f;
        private const float MoveAccelFaster = 1.125f;
        private const float ShakeDistance = 0.1f;

        // パブリックプロパティ
        public Player player;
        private static readonly Vector3 HomePosition = new Vector3(8.0f, 9.0f, 7.0f);
		private static readonly Vector3 GamePosition = new Vector3(8.0f, 5.0f, 8.0f);
        /// <summary>
        /// Added to the player's landing point to get the follow target; SetupGame resets it to
        /// GamePosition.
        /// </summary>
        public Vector3 distance;

        // 現在のステータス
        private Camera gameCamera;             // ゲームカメラ本体
        private State state;                   // 状態
        /// <summary>
        /// The value keeps growing past 1, but the Lerp calls clamp their factor, so each blend
        /// holds at its end value.
        /// </summary>
        private float time;                    // 状態変化にかかった時間(0.0f〜1.0f)
        private float destinationOrthographicSize;  // 目的のオルソグラフィックサイズ
        private float sourceOrthographicSize;  // 遷移元オルソグラフィックサイズ
        private float destinationRotateX;      // 目的の回転角
        private float sourceRotateX;           // 遷移元の回転角
        private Vector3 sourcePosition;        // 遷移元の位置
        private Vector3 targetPosition;        // 移動中は、プレイヤー
        private float moveSpeed;               // xz平面移動速度
        private Vector3 moveDir;               // xz平面移動方向
        private float stopAccelerator;         // 停止時の短縮加速度

        // Unityコールバック
        void Start()
        {
            // カメラ参照を取得しておく
            gameCamera = GetComponent<Camera>();

            // ホーム状態に設定（＝描画方向と、オルソグラフィックサイズを計算しておく。
            SetupHome();
        }

        void Update()
        {
            // One timer serves every state, and Stop and Shake add deltaTime again, so in those
            // states it advances twice per frame.
            time += Time.deltaTime;

            switch (state)
            {
                case State.Home:
                    break;
                case State.Ready:
                    UpdateOrthographicSize();
                    UpdateRotation();
                    UpdateReadyPosition();
                    break;
                case State.Game:
                    UpdateGamePosition();
                    break;
                case State.Stop:
                    UpdateStop();
                    break;
                case State.Shake:
                    UpdateShake();
                    break;
            }
        }

        // ゲームカメラのオルソグラフィックサイズを更新する。
        private void UpdateOrthographicSize()
        {        
            // After one second the size holds at the destination.
            gameCamera.orthographicSize = Mathf.Lerp(sourceOrthographicSize, destinationOrthographicSize, time);
        }

        // ゲームカメラの回転を更新する。
        private void UpdateRotation()
        {
			float rotateX = Mathf.Lerp(sourceRotateX, destinationRotateX, time);
            transform.rotation = Quaternion.Euler(new Vector3(rotateX, CameraRotateY, 0.0f));
        }

        // ゲームスタート前の準備中
        private void UpdateReadyPosition()
        {
            transform.position = Vector3.Lerp(sourcePosition, targetPosition, time);
        }

        // プレイヤーについていく
        private void UpdateGamePosition()
        {
            // For example, a jump speed of 3.1 gives 3.1 × 1.125 = 3.4875, while the default 2.6
            // gives 2.6 × 1.2 = 3.12.
            if(player.GetJumpSpeed() > GameConstants.DefaultJumpSpeed) {
                moveSpeed = player.GetJumpSpeed() * MoveAccelFaster;
            } else {
                moveSpeed = player.GetJumpSpeed() * MoveAccelNormal;
            }
            Vector3 toPosition = player.GetJumpEndPosition() + distance;
            // Velocity starts at zero every frame, so SmoothDamp carries no momentum from one
            // frame to the next.
            Vector3 velocity = Vector3.zero;
			// At 60 fps the smoothing time is about 0.17 seconds.
			float smoothTime = Time.deltaTime * 10.0f;
            Vector3 followPosition = Vector3.SmoothDamp(transform.position, toPosition, ref velocity, smoothTime);
			// The diagonal drift is added on top of the smoothed follow position.
			Vector3 move = moveDir * moveSpeed * Time.deltaTime;
			transform.position = followPosition + move;
        }

        // 停止演出
        private void UpdateStop()
        {
            time += Time.deltaTime;
            // Because the timer is doubled, speed reaches zero after about 0.67 s when the stage
            // is completed (0.75) and after 2 s otherwise (0.25).
            float speed = Mathf.Lerp(moveSpeed, 0.0f, time * stopAccelerator);
            transform.position += moveDir * speed * Time.deltaTime;
        }

        // ホームのオルソグラフィックサイズを計算する。
        private float CalcHomeOrthographicSize()
        {
            // For example, an aspect of 0.5625 gives 4 / 0.5625 / 2 ≈ 3.56, and the game size
            // works out to ≈ 6.67.
            return HomeOrthographicSize / gameCamera.aspect / 2.0f;
        }

        // ゲーム中のオルソグラフィックサイズを計算する。
        private float CalcGameOrthographicSize()
        {
            return GameOrthographicSize / gameCamera.aspect / 2.0f;
        }

        // ゲームカメラをホーム状態にする
        public void SetupHome()
        {
            state = State.Home;
            time = 0.0f;
            transform.position = HomePosition;
            transform.rotation = Quaternion.Euler(new Vector3(HomeRotateX, CameraRotateY, 0.0f));
            gameCamera.orthographicSize = CalcHomeOrthographicSize();
        }

        // ゲームカメラの「ゲーム開始前に演出」を設定する
        public void SetupReady()
        {
            state = State.Ready;
            time = 0.0f;
            // Snapping to the home pose first makes the blend always start from the same place.
            transform.position = HomePosition;
            sourcePosition = transform.position;
            targetPosition = GamePosition;
            sourceOrthographicSize = CalcHomeOrthographicSize();
            destinationOrthographicSize = CalcGameOrthographicSize();
            sourceRotateX = HomeRotateX;
            destinationRotateX = GameRotateX;
        }

        // ゲーム中のカメラ（ブロックを角に見せる）
        public void SetupGame()
        {
            state = State.Game;
            time = 0.0f;
            transform.position = GamePosition;
            distance = GamePosition;
            gameCamera.orthographicSize = CalcGameOrthographicSize();
            // The drift direction is (1, −1, 1) normalized, about 0.577 on each axis.
            moveDir = new Vector3(1.0f, -1.0f, 1.0f);
            moveDir.Normalize();
        }

        // 移動を停止する
        public void StopMovement(bool isCompleted)
        {
            state = State.Stop;
            time = 0.0f;
            if (isCompleted)
            {
                stopAccelerator = 0.75f;
            }
            else
            {
                stopAccelerator = 0.25f;
            }
            
            // A failed stop tilts the coasting direction by 0.025 per unit of distance to the
            // player, e.g. 0.2 at 8 units, before renormalizing.
            if(isCompleted == false) {
            Vector3 diff = player.transform.position - transform.position;
			Vector3 cross = Vector3.Cross(moveDir, diff);
			float val = diff.magnitude * 0.025f;
			// The sign of the cross product's y shows which side of moveDir the player is on, and
			// that picks whether z or x grows.
			if (cross.y < 0.0f)
			{
				// 左に傾ける
				moveDir.z += val;
			}
			else
			{
				// 右に傾ける
				moveDir.x += val;
			}
            moveDir.Normalize();
			}
        }
        
        public void OnShake()
        {
            state = State.Shake;
            time = 0.0f;
        }

        private void UpdateShake()
        {
            time += Time.deltaTime;
            Vector3 pos = transform.position;
            // Each band adds or subtracts 0.1 on x on every frame inside it, and with the doubled
            // timer each band lasts about 0.05 s of real time.
            if(time < 0.1f) {
                pos.x += ShakeDistance;
            } else if(time < 0.2f) {
                pos.x -= ShakeDistance;
            } else if(time < 0.3f) {
                pos.x += ShakeDistance;
            } else if(time < 0.4f) {
                pos.x -= ShakeDistance;
            } else if(time < 0.5f) {
                pos.x += ShakeDistance;
            } else if(time < 0.6f) {
                pos.x -= ShakeDistance;
            } else {
                state = State.Stop;
                time = 0.0f;
                // Coasting restarts from a speed of 0.5 and uses the last stopAccelerator.
                moveSpeed = 0.5f;
            }
            transform.position = pos;
        }
    }
}

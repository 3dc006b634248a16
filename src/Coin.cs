/*
 * Collectible coin: the first trigger entry spawns an effect, adds one coin to the stage count,
 * and fires the get animation and sound. It then starts a timer in Update that destroys the coin
 * 0.15 seconds later.
 */
using UnityEngine;
using Belravio;

namespace GakeNeko {
    public class Coin : MonoBehaviour {

        private const float EndAnimationTime = 0.15f;
        public GameObject effect;
        private float time;
        private bool isEntered;

        void Start() {
            time = 0;
            isEntered = false;
        }

        void Update() {
            if(isEntered) {
                time += Time.deltaTime;
                // Time counts from the first entry, so the get animation has 0.15 seconds before
                // the object goes.
                if(time >= EndAnimationTime) {
                    OnEndGetAnimation();
                }
            }
        }

        /// <summary>
        /// Any collider entering counts, once: a second entry before destruction adds nothing.
        /// </summary>
        void OnTriggerEnter(Collider other) {
            if(isEntered) return;
            ShowEffect();
            CoinManager.Instance.AddStageCoins(1);
            Animator animator = gameObject.GetComponent<Animator>();
            animator.SetTrigger("triggerGet");

            SoundManager.Instance.PlayCoinSE();
            isEntered = true;
        }

        void OnEndGetAnimation() {
            Destroy(gameObject);
        }

        void OnDestroy() {
            effect = null;
        }

        private void ShowEffect() {
            GameObject effectInstance = GameObject.Instantiate(effect);
            var position = transform.position;
            position.y += 0.5f; // 0.5ユニット上に表示
            effectInstance.transform.position = position;
        }
    }
}

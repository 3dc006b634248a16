/*
 * Fills the background with star objects scattered over four regions derived from the screen size,
 * and sets the skybox. Start first shrinks the background camera's orthographic size.
 * SetupBackground then assigns the skybox material and calls SetupStars, which destroys every
 * child of this object and adds copies of the flyer prefab as new children. Each copy gets a
 * random position inside its region, plus the camera and that position, which BackgroundFlyer then
 * uses to hold it at a fixed offset from the camera.
 */
using UnityEngine;

namespace GakeNeko
{
    public class BackgroundController : MonoBehaviour
    {
        // パブリックプロパティ
        public Camera backgroundCamera; // 表示するカメラ
        public BackgroundFlyer flyer;   // 浮遊物

        // 星を出す場所
        public Vector2 flyerRangeLeftTop;
        public Vector2 flyerRangeRightBottom;
        public int numOfStarPerQuadrant;

        // Unityコールバック
        void Start()
        {
            SetupBackgroundCamera();
        }

        // 背景背景描画用カメラ設定
        private void SetupBackgroundCamera()
        {
            // 画面さえぎらないように
            float size = backgroundCamera.orthographicSize / backgroundCamera.aspect / 2;
            // Size is divided by the aspect and halved, e.g. 5 at a 0.5625 aspect gives about
            // 4.44.
            backgroundCamera.orthographicSize = size;
        }

        // 背景Skybox & 浮遊物を生成する。
        public void SetupBackground(Material material)
        {
            // Skybox生成
            RenderSettings.skybox = material;

            SetupStars();
        }

        // 星をすべて削除
        private void ClearAllStars()
        {
            // Destroy is deferred to the end of the frame, so the old stars still exist while the
            // new ones are being added.
            foreach (Transform child in transform)
            {
                Destroy(child.gameObject);
            }
        }

        public void SetupStarSize(float minSize, float maxSize)
        {
            // These are the prefab's fields, so only copies made afterwards, by a later
            // SetupStars, take the new scale range.
            flyer.flyerScaleMin = minSize;
            flyer.flyerScaleMax = maxSize;
        }

        // 星を生成
        public void SetupStars()
        {
            // 全部削除
            ClearAllStars();

            // 画面範囲をもとめる
            var topRight = backgroundCamera.ScreenToWorldPoint(new Vector3(Screen.width * 1.5f, Screen.height * 1f, 0.0f));
            // Points use multiples of the screen size beyond the 0 to 1 range, e.g. 1.5 × width,
            // so the regions reach past the visible screen edges.
            var bottomLeft = backgroundCamera.ScreenToWorldPoint(new Vector3(0f, -Screen.height * 0.5f, 0.0f));
            var bottomRight = backgroundCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.75f, Screen.height * 0.15f, 0.0f));
            var topRight2 = backgroundCamera.ScreenToWorldPoint(new Vector3(Screen.width * 1.5f, -Screen.height * 0.75f));
            var bottomLeft2 = backgroundCamera.ScreenToWorldPoint(new Vector3(0f, Screen.height * 1f, 0.0f));

            // 指定された範囲に星を生成配置
            MakeStars(bottomRight, bottomLeft);
            // Each call fills the box between two corners, and Random.Range also accepts a min
            // above the max, so the order of the corners does not matter.
            MakeStars(topRight, bottomRight);
            MakeStars(topRight2, bottomRight);
            MakeStars(bottomRight, bottomLeft2);
        }

        // 四角い領域に、星をランダムに配置する。
        private void MakeStars(Vector3 minRange, Vector3 maxRange)
        {
            for (int i = 0; i < numOfStarPerQuadrant; ++i)
            {
                // Four regions are filled, so the total is four times numOfStarPerQuadrant, e.g.
                // 10 gives 40 stars.
                MakeStar(minRange, maxRange);
            }
        }

        // 指定した範囲に星をランダムに配置する。
        private void MakeStar(Vector3 minRange, Vector3 maxRange)
        {
            // 星を生成
            BackgroundFlyer flyerIns = GameObject.Instantiate(flyer);
            // The copy is parented with worldPositionStays false and then placed by world position
            // below, so the parent's transform does not shift it.
            flyerIns.transform.SetParent(transform, false);

            // ランダムにとばす
            Vector3 pos = Vector3.zero;
            pos.x = Random.Range(minRange.x, maxRange.x);
            pos.y = Random.Range(minRange.y, maxRange.y);
            pos.z = Random.Range(minRange.z, maxRange.z);

            flyerIns.transform.position = pos;
            // Setup must run here, before the copy's first Update, which reads the camera it
            // stores.
            flyerIns.GetComponent<BackgroundFlyer>().Setup(backgroundCamera, pos);
        }
    }
}

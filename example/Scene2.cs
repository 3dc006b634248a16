// Scene 2 (roulette), built in code from the game's own classes and wired field by field as the scene
// file would be. The managers are not built here: they come from scene 0 (DontDestroyOnLoad).
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GakeNeko;

namespace GakeNekoStart
{
    /// <summary>
    /// Builds the roulette scene's objects in code and wires each controller field by hand, in the
    /// same order the scene would supply them. After Build, RouletteController's Start and Update
    /// drive everything.
    /// </summary>
    public static class Scene2
    {
        /// <summary>
        /// Box x positions come from (i - NumOfBoxes / 2) * BoxInterval with integer division, so
        /// five boxes sit at -5, -2.5, 0, 2.5 and 5. The row is centred on x = 0, which
        /// OnTapOpenButton measures from.
        /// </summary>
        public const int NumOfBoxes = 5;

        public static void Build()
        {
            var camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, 0f, -10f);

            new GameObject("EventSystem").AddComponent<EventSystem>();

            // ---- the background: a cube coloured top to bottom ----
            var background = new GameObject("Background");
            // The background is pushed far behind the boxes, which sit at z = 0, and scaled to
            // fill the camera's view from z = -10.
            background.transform.position = new Vector3(0f, 0f, 20f);
            background.transform.localScale = new Vector3(40f, 40f, 1f);
            background.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Cube" };
            background.AddComponent<MeshRenderer>().materials = new[] { new Material { name = "Gradient" } };
            background.AddComponent<SimpleGradientColorCube>();

            var controller = new GameObject("RouletteController").AddComponent<RouletteController>();

            // ---- the boxes, in a row that the controller scrolls ----
            controller.boxes = new PresentBox[NumOfBoxes];
            for (int i = 0; i < NumOfBoxes; i++)
            {
                var boxObject = new GameObject("PresentBox" + i);
                // The spacing must be BoxInterval, because RouletteController.Update wraps boxes
                // by BoxInterval times the box count. For five boxes that is 12.5, which keeps the
                // gaps even after a wrap.
                boxObject.transform.position = new Vector3((i - NumOfBoxes / 2) * RouletteController.BoxInterval, 0f, 0f);
                boxObject.AddComponent<Animator>();
                var body = boxObject.AddComponent<Rigidbody>();
                body.mass = 100f;
                // Kinematic, so physics does not move the box while Update sets its position
                // directly each frame.
                body.isKinematic = true;
                boxObject.AddComponent<BoxCollider>().size = Vector3.one;
                var box = boxObject.AddComponent<PresentBox>();
                box.index = i;
                // Each box gets its slot in the array and the controller that owns the row.
                box.rouletteController = controller;
                controller.boxes[i] = box;
            }

            // ---- the cat that comes out of the box, hidden until then ----
            controller.catMesh = new GameObject("CatMesh");
            controller.catMesh.transform.position = new Vector3(0f, 1f, -1f);
            controller.catMesh.AddComponent<SkinnedMeshRenderer>().materials = new[] { new Material { name = "Cat" } };
            // Kept inactive until ShowCharacter applies the prize material and activates it.
            controller.catMesh.SetActive(false);

            // ---- UI ----
            var canvas = Scene0.CanvasObject("Canvas");

            var numOfCoin = Scene0.UI("NumOfCoin", canvas.transform, 240f, 60f).AddComponent<NumOfCoin>();
            numOfCoin.GetComponent<RectTransform>().anchoredPosition = new Vector2(160f, 500f);
            numOfCoin.fadeSpeed = 0.05f;
            numOfCoin.image = Scene0.UI("CoinIcon", numOfCoin.transform, 60f, 60f).AddComponent<Image>();
            // The coin counter starts fully transparent and only appears when FadeInUI calls its
            // FadeIn, half a second after Start.
            numOfCoin.image.color = Transparent(numOfCoin.image.color);
            numOfCoin.text = Scene0.TextObject("CoinText", numOfCoin.transform, "", new Vector2(60f, 0f));
            numOfCoin.text.color = Transparent(numOfCoin.text.color);
            controller.numOfCoin = numOfCoin;

            var openButton = Scene0.ButtonObject("OpenButton", canvas.transform, controller.OnTapOpenButton);
            openButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -300f);
            openButton.image.color = Transparent(openButton.image.color);
            var open = openButton.gameObject.AddComponent<OpenButton>();
            // The OpenButton component is handed the button's own image, which was just made
            // transparent, so the button is invisible until FadeInUI fades it in.
            open.image = openButton.image;
            open.fadeSpeed = 0.05f;
            open.coinImage = Scene0.UI("OpenCoinIcon", openButton.transform, 40f, 40f).AddComponent<Image>();
            // The label 250 is the same amount as RouletteController.PrizeCoin, the cost of one
            // open.
            open.coinText = Scene0.TextObject("OpenCoinText", openButton.transform, "250", new Vector2(20f, 0f));
            controller.openButton = open;

            controller.resultText = Scene0.TextObject("ResultText", canvas.transform, "", new Vector2(0f, -180f));

            controller.backButton = Scene0.ButtonObject("BackButton", canvas.transform, controller.OnTapBackButton);
            controller.backButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-240f, 500f);
        }

        /// <summary>
        /// Color is a struct, so only the copy is changed. For example, (1, 0.5, 0, 1) comes back
        /// as (1, 0.5, 0, 0).
        /// </summary>
        static Color Transparent(Color color)
        {
            color.a = 0f;
            return color;
        }
    }
}

// Scene 1 (character select), built in code from the game's own classes and wired field by field as the
// scene file would be. The managers are not built here: they come from scene 0 (DontDestroyOnLoad).
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GakeNeko;

namespace GakeNekoStart
{
    public static class Scene1
    {
        public static void Build()
        {
            var camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, 0f, -10f);

            new GameObject("EventSystem").AddComponent<EventSystem>();

            var canvas = Scene0.CanvasObject("Canvas");
            var controller = new GameObject("CharacterSelectController").AddComponent<CharacterSelectController>();

            // ---- the nine cats, three by three, each with the button that chooses it ----
            controller.catMeshes = new GameObject[CharacterManager.NumOfCharacterType];
            for (int i = 0; i < CharacterManager.NumOfCharacterType; i++)
            {
                int type = i;
                var mesh = new GameObject("CatMesh" + type);
                mesh.transform.position = new Vector3((type % 3 - 1) * 2f, 2f - (type / 3) * 2f, 0f);
                mesh.AddComponent<SkinnedMeshRenderer>().materials = new[] { new Material { name = "Cat" } };
                controller.catMeshes[type] = mesh;

                var button = Scene0.ButtonObject("Cat" + type, canvas.transform, () => controller.OnTapCat(type));
                button.GetComponent<RectTransform>().anchoredPosition = new Vector2((type % 3 - 1) * 200f, 300f - (type / 3) * 200f);
            }

            Scene0.TextObject("TitleText", canvas.transform, "ネコをえらぶにゃ", new Vector2(0f, 480f));
            controller.selectedText = Scene0.TextObject("SelectedText", canvas.transform, "", new Vector2(0f, -320f));
            Scene0.ButtonObject("RandomButton", canvas.transform, controller.OnTapRandomButton)
                .GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -420f);
            controller.backButton = Scene0.ButtonObject("BackButton", canvas.transform, controller.OnTapBackButton);
            controller.backButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-240f, 500f);
        }
    }
}

// Scene 1 (character select), built in code from the game's own classes and wired field by field as the
// scene file would be. The managers are not built here: they come from scene 0 (DontDestroyOnLoad).
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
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

            var canvas = SceneUI.CanvasObject("Canvas");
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

                var button = SceneUI.ButtonObject("Cat" + type, canvas.transform, () => controller.OnTapCat(type));
                button.GetComponent<RectTransform>().anchoredPosition = new Vector2((type % 3 - 1) * 200f, 300f - (type / 3) * 200f);
            }

            SceneUI.TextObject("TitleText", canvas.transform, "ネコをえらぶにゃ", new Vector2(0f, 480f));
            controller.selectedText = SceneUI.TextObject("SelectedText", canvas.transform, "", new Vector2(0f, -320f));
            SceneUI.ButtonObject("RandomButton", canvas.transform, controller.OnTapRandomButton)
                .GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -420f);
            controller.backButton = SceneUI.ButtonObject("BackButton", canvas.transform, controller.OnTapBackButton);
            controller.backButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-240f, 500f);
        }
    }

    /// <summary>Small UI builders for scenes 1 and 2.</summary>
    internal static class SceneUI
    {
        public static GameObject UI(string name, Transform parent, float width, float height)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static GameObject CanvasObject(string name)
        {
            var go = UI(name, null, 640f, 1136f);
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasScaler>().referenceResolution = new Vector2(640f, 1136f);
            return go;
        }

        public static Text TextObject(string name, Transform parent, string text, Vector2 position)
        {
            var go = UI(name, parent, 400f, 60f);
            go.GetComponent<RectTransform>().anchoredPosition = position;
            var t = go.AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Button ButtonObject(string name, Transform parent, UnityAction onClick)
        {
            var go = UI(name, parent, 120f, 120f);
            var image = go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            button.image = image;
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }
    }
}

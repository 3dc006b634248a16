/*
 * Runs the character-select screen. On Start it paints each cat mesh by array index: unlocked
 * types get their own material through ApplyMaterial(type, mesh), and locked ones get the
 * one-argument overload. Tapping a cat selects it and clears the random flag; the random button
 * sets that flag. Both choices go through PreferenceManager, and the label is always reread from
 * there. Back fades out through FadeManager and loads scene 0 only in the fade's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace GakeNeko
{
    /// <summary>
    /// キャラクター選択画面（シーン1）。ゲット済みのネコは本来のテクスチャ、未ゲットはロック用マテリアルで表示する。
    /// </summary>
    public class CharacterSelectController : MonoBehaviour
    {
        // public members
        public GameObject[] catMeshes;      // ネコのメッシュ（SkinnedMeshRenderer付き、キャラクタータイプ順）
        public Text selectedText;           // 選択中のネコを表示するテキスト
        public Button backButton;           // 戻るボタン

        // --------------------------------------------------
        // スクリプト開始
        // --------------------------------------------------
        void Start()
        {
            // The loop bound is catMeshes.Length, so the array index is taken as the character
            // type. Scene1 fills the array in type order, with NumOfCharacterType entries.
            for (int type = 0; type < this.catMeshes.Length; type++)
            {
                if (CharacterManager.Instance.IsUnlocked(type))
                {
                    CharacterManager.Instance.ApplyMaterial(type, this.catMeshes[type]);
                }
                else
                {
                    CharacterManager.Instance.ApplyMaterial(this.catMeshes[type]);
                }
            }
            this.UpdateSelectedText();
            FadeManager.Instance.FadeIn();
        }

        // --------------------------------------------------
        // ネコをタップした時の処理
        // --------------------------------------------------
        public void OnTapCat(int type)
        {
            SoundManager.Instance.PlayButtonSE();

            // まだゲットしていないネコは選べない
            if (!CharacterManager.Instance.IsUnlocked(type))
            {
                // Only the label changes here: the selection and the random flag stay as they
                // were, and the next UpdateSelectedText overwrites this text.
                this.selectedText.text = "まだいないネコにゃ";
                return;
            }

            CharacterManager.Instance.SelectCharacter(type);
            // The random flag must be cleared, because UpdateSelectedText checks it first. Left
            // on, it would keep showing random play instead of the cat just chosen.
            PreferenceManager.SaveEnableRandomCharacter(false);
            this.UpdateSelectedText();
        }

        // --------------------------------------------------
        // ランダムボタンをタップした時の処理
        // --------------------------------------------------
        public void OnTapRandomButton()
        {
            SoundManager.Instance.PlayButtonSE();
            PreferenceManager.SaveEnableRandomCharacter(true);
            this.UpdateSelectedText();
        }

        // --------------------------------------------------
        // 戻るボタンをタップした時の処理
        // --------------------------------------------------
        public void OnTapBackButton()
        {
            SoundManager.Instance.PlayButtonSE();
            // Disabled before the fade starts, so a second tap cannot start another fade and scene
            // load.
            this.backButton.interactable = false;
            FadeManager.Instance.FadeOut(() =>
            {
                SceneManager.LoadScene(0);
            });
        }

        // --------------------------------------------------
        // 選択中のネコを表示
        // --------------------------------------------------
        private void UpdateSelectedText()
        {
            if (PreferenceManager.LoadEnableRandomCharacter())
            {
                this.selectedText.text = "ランダムで遊ぶにゃ";
            }
            else
            {
                // The number shown is whatever PreferenceManager returns, not the tapped type.
                this.selectedText.text = string.Format("ネコ {0} で遊ぶにゃ", PreferenceManager.LoadSelectedCharacterNo());
            }
        }
    }
}

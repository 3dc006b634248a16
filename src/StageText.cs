/*
 * Shows cleared and total stage counts as three-digit numbers, so 7 of 120 reads "007/120".
 */
using UnityEngine;
using UnityEngine.UI;
using Belravio;

namespace GakeNeko
{
    public class StageText : MonoBehaviour
    {
        Text text;
        // Use this for initialization
        void Start()
        {
	        text = GetComponentInChildren<Text>();

            UpdateText();
        }

        public void UpdateText ()
        {
            text.text = string.Format("{0:D3}/{1:D3}", StageManager.Instance.GetClearedStageNum(), StageManager.Instance.maxStageNo);
        }
    }
}

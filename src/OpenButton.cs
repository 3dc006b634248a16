/*
 * Runs the inherited fade each frame and copies the button image's color onto its coin icon and
 * coin text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GakeNeko
{
    public class OpenButton : FadeButton 
    {
        public Image coinImage;

        public Text coinText;

        public void Update()
        {
            UpdateFade();
            coinImage.color = image.color;
            coinText.color = image.color;
        }
    }
}

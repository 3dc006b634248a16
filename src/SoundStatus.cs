/*
 * 0 and 1 double as the sound-button image index.
 */
namespace GakeNeko
{
    /// <summary>
    /// サウンドのON/OFF（サウンドボタン画像のインデックス）
    /// </summary>
    public enum SoundStatus
    {
        On = 0,
        Off = 1,
    }
}

/*
 * Names native codes 0 to 3; any other code has no member.
 */
namespace Belravio
{
    /// <summary>
    /// SNS投稿の結果（ネイティブ側から返るコード 0〜3）
    /// </summary>
    public enum SNSResult
    {
        Done = 0,
        Cancelled,
        NotAccount,
        NoIntentApp,
    }
}

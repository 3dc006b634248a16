namespace GakeNeko
{
    /// <summary>
    /// ステージの状態（StageManager に保存される値と同じ）
    /// </summary>
    public enum StageState
    {
        Locked = 0,
        Canplay = 1,
        Cleared = 2,
    }
}

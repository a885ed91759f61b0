using System;

/// <summary>
/// 总结
/// </summary>
[Serializable]
public class SummaryModel
{
    /// <summary>
    /// 发现
    /// </summary>
    public string yourFind;

    /// <summary>
    /// 学习
    /// </summary>
    public string yourStudy;

    /// <summary>
    /// 灵感
    /// </summary>
    public string yourInspiration;

}

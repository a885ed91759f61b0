using System;

/// <summary>
/// 听说结果
/// </summary>
[Serializable]
public class StateModel
{
    /// <summary>
    ///  评测状态 -1 异常 0 成功  1 待评测
    /// </summary>	
    public int tsOk;

    /// <summary>
    /// 难度
    /// </summary>
    public int nd;
}

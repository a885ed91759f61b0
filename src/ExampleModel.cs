using UnityEngine;
using System;

/// <summary>
/// 练习模板
/// </summary>
[Serializable]
public class ExampleModel
{
    /// <summary>
    ///	主键 
    /// </summary>
    public string id;
  
    /// <summary>
    /// 题目的文本
    /// </summary>
    public string text;

    /// <summary>
    /// 题目类型
    /// </summary>
    public Int32 type;
    /// <summary>
    /// 答案
    /// </summary>
    public String answer;
    /// <summary>
    /// 题目中的文字拼接
    /// </summary>
    public string opt;

    /// <summary>
    /// 录音地址
    /// </summary>
    public string playUrl;

    /// <summary>
    /// 总结
    /// </summary>
    public string sum;

    /// <summary>
    /// 小题集合
    /// </summary>
    public TestsItem[] tests;
}

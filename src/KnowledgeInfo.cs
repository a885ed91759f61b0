using UnityEngine;
using System;

/// <summary>
/// 知识点
/// </summary>
[Serializable]
public class KnowledgeInfo
{
    /// <summary>
    /// The only field of a knowledge point, filled by name from serialized data.
    /// </summary>
    public string explain;
}

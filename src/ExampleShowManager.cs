using UnityEngine;

/// <summary>
/// 例题场景管理
/// </summary>
public class ExampleShowManager : MonoBehaviour
{
	//步骤提示 本次不再提示
	public static bool IsSelect;
	//步骤提示 以后不再提示
	public static bool IsSelectPref;
}

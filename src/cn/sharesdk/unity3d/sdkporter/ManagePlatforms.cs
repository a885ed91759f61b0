/*
 * Empty MonoBehaviour; its Start does nothing.
 */
using UnityEngine;

namespace cn.sharesdk.unity3d.sdkporter
{
	/// <summary>
	/// 管理平台类
	/// </summary>
	public class ManagePlatforms : MonoBehaviour
	{

		void Start()
		{
		}
	}
	}

/*
 * Declares an empty marker component and two shared callback delegate types.
 */
using UnityEngine;

public class GalsavikAssetIdentify : MonoBehaviour{ }

public class GalsavikDelegateUtil
{
	public delegate void StringDelegate(string arg);

	public delegate void VoidDelegate(GameObject go, UnityEngine.EventSystems.PointerEventData eventData = null);
}

/*
 * Holds a Text and a Button reference for other scripts to use.
 */
using UnityEngine;
using UnityEngine.UI;

public class PractiseSelectBtn : MonoBehaviour {
    public Text selectText;
    public Button selectBtn;
}

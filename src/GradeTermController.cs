/*
 * Instantiates one prefab into two layouts: setGradeData adds four copies to the grade grid and
 * setTermData adds two to the term grid, both through addChild. Each call adds more copies without
 * removing earlier ones, and gradeGameObject holds only the last copy made.
 */
using UnityEngine;
using UnityEngine.UI;

public class GradeTermController : MonoBehaviour
{
    public GameObject gradePrefab;
    public GameObject gridLayoutGrade;
    public GameObject gridLayoutTerm;
    private GameObject gradeGameObject;

    void Start()
    {
    }

    public void setGradeData()
    {
        for (int i = 0; i < 4; i++)
        {
            gradeGameObject = addChild(gradePrefab, gridLayoutGrade);
        }
    }

    public void setTermData()
    {
        for (int i = 0; i < 2; i++)
        {
            gradeGameObject = addChild(gradePrefab, gridLayoutTerm);
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Returns null if either argument is null.
    /// </summary>
    public static GameObject addChild(GameObject o, GameObject parent)
    {
        if (o == null || parent == null)
        {
            return null;
        }

        GameObject go = GameObject.Instantiate(o);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }

    public void onClickSelcted()
    {
    }
}

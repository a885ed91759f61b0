/*
 * Tracks stars earned during practice on a slider whose value counts lit stars. Each right answer
 * raises the value by one and lights the matching star. DeleteStarSlider dims the current top star
 * and lowers the value, never below zero, and ResetPractiseStar zeroes the value and dims all
 * three. Awake pauses the animators, which run once their star is lit.
 */
using UnityEngine;
using UnityEngine.UI;

public class PractiseStarCol : MonoBehaviour {
    public Slider StarSlider;
    public Image Star1;
    private Animator starAni1;
    public Image Star2;
    private Animator starAni2;
    public Image Star3;
    private Animator starAni3;

    // Use this for initialization
    void Start() {

    }
    /// <summary>
    /// Speed 0 keeps each star's animation still until UpdateStarSlider lights that star.
    /// </summary>
    void Awake() {
        starAni1 = Star1.transform.GetComponent<Animator>();
        starAni2 = Star2.transform.GetComponent<Animator>();
        starAni3 = Star3.transform.GetComponent<Animator>();
        starAni1.speed = 0f;
        starAni2.speed = 0f;
        starAni3.speed = 0f;
    }
    // Update is called once per frame
    void Update() {

    }
    //重置练习星星显示状态
    public void ResetPractiseStar() {
        // Resets only the slider and sprites; animator speeds already set to 1 stay at 1.
        StarSlider.value = 0;
        Star1.sprite = Resources.Load("PractiseImg/practise_star_02", typeof(Sprite)) as Sprite;
        Star2.sprite = Resources.Load("PractiseImg/practise_star_02", typeof(Sprite)) as Sprite;
        Star3.sprite = Resources.Load("PractiseImg/practise_star_02", typeof(Sprite)) as Sprite;
    }
    //update star slider value
    public void UpdateStarSlider(bool isRight) {
        // A wrong answer changes nothing. The new value picks one star: 0 becoming 1 lights Star1,
        // and 2 becoming 3 lights Star3. Turning the object off and on re-enables it so its
        // Animator starts again.
        if (isRight) {
            StarSlider.value = StarSlider.value + 1;
            if (StarSlider.value > 2) {
                Star3.sprite = Resources.Load("PractiseImg/practise_star_01", typeof(Sprite)) as Sprite;
                Star3.gameObject.SetActive(false);
                Star3.gameObject.SetActive(true);
                starAni3.speed = 1;
            } else if (StarSlider.value > 1) {
                Star2.sprite = Resources.Load("PractiseImg/practise_star_01", typeof(Sprite)) as Sprite;
                Star2.gameObject.SetActive(false);
                Star2.gameObject.SetActive(true);
                starAni2.speed = 1;
            } else if (StarSlider.value > 0) {
                Star1.sprite = Resources.Load("PractiseImg/practise_star_01", typeof(Sprite)) as Sprite;
                Star1.gameObject.SetActive(false);
                Star1.gameObject.SetActive(true);
                starAni1.speed = 1;
            }
        }
    }

    public void DeleteStarSlider() {
        // Dims the star matching the current value before lowering it. For example, value 2 dims
        // Star2 and becomes 1, while at 0 nothing dims and the value stays 0.
        if (StarSlider.value > 2) {
            Star3.sprite = Resources.Load("PractiseImg/practise_star_02", typeof(Sprite)) as Sprite;
        } else if (StarSlider.value > 1) {
            Star2.sprite = Resources.Load("PractiseImg/practise_star_02", typeof(Sprite)) as Sprite;
        } else if (StarSlider.value > 0) {
            Star1.sprite = Resources.Load("PractiseImg/practise_star_02", typeof(Sprite)) as Sprite;
        }
        StarSlider.value = StarSlider.value - 1 >= 0 ? StarSlider.value - 1 : 0;
    }
}

/*
 * Runs an example lesson. Start posts the user id and the stored ExampleId to exam/getExample. The
 * reply wires the summary, keypad, result, picture and video callbacks, then plays the video. When
 * the video ends the summary opens, and its commit starts the exercises. Each keypad answer moves
 * the star slider and advances to the next test. After the last test the result panel shows, and
 * the stars, experience and gold are posted to user/updateExpStar. That reply stores the new
 * totals in PlayerPrefs, and any failed request opens a prompt dialog.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;

/// <summary>
/// 例题场景管理
/// </summary>
public class ExampleShowManager : MonoBehaviour
{
	//步骤提示 本次不再提示
	public static bool IsSelect;
	//步骤提示 以后不再提示
	public static bool IsSelectPref;

	public MediaPlayerCtrl VideoCtrl;
	public ControlImageView ControlView;
	public PromptInfomationCol PromptInfomation;
	public SummaryImgCol SummaryImg;
	public CalculateImgCol CalculateImg;
	public PractiseStarCol PractiseStar;
	public PractiseResultController PractiseResult;
	public PractiseUserImgSelectCol UserImgSelect;
	//练习题目
	public Text TopicText;

	/// <summary>
	/// Null until the example request succeeds, and every exercise step reads it.
	/// </summary>
	private ExampleModel _example;
	/// <summary>
	/// Position in _example.tests. It is reset to 0 by StartExercises, which also handles
	/// OnReStudy.
	/// </summary>
	private int _index;

	void Start () {
		JsonData dataJson = new JsonData();
		dataJson["userId"] = ConfigXY.UserID;
		dataJson["id"] = PlayerPrefs.GetInt("ExampleId");
		StartCoroutine(new Request().IPostData("exam/getExample", dataJson.ToJson(), OnExampleReady));
	}

	private void OnExampleReady(string jsonResult) {
		// A missing reply becomes a null result, so one check covers both a failed request and a
		// non-zero code. The dialog uses fixed text for the first case and the server's message
		// for the second.
		ExampleResultModel result = jsonResult == null ? null : JsonUtility.FromJson<ExampleResultModel>(jsonResult);
		if (result == null || result.code != 0) {
			ShowDialog(result == null ? "例题加载失败，请稍后重试！" : result.message);
			return;
		}
		_example = result.data;
		SummaryImg.exampleId = _example.id;
		SummaryImg.OnSummaryCommitDone = StartExercises;
		CalculateImg.OnReturnStr = OnAnswer;
		CalculateImg.OnSubmitDone = NextExercise;
		PractiseResult.OnReStudy = StartExercises;
		UserImgSelect.OnCloseDelegate = () => UserImgSelect.gameObject.SetActive(false);
		ControlView.OnMovieDone = OnMovieDone;
		VideoCtrl.Load(_example.playUrl);
		VideoCtrl.Play();
		ShowPrompt("第一步：看例题。认真观看例题讲解视频，理解解题思路。", EffectName.SoundFirstStep);
	}

	private void OnMovieDone() {
		SummaryImg.SummaryImgObj.SetActive(true);
		ShowPrompt("第三步：写总结。写下你的发现、学到的方法和得到的启发。", EffectName.SoundThirdStep);
	}

	private void ShowPrompt(string info, string sound) {
		// Either flag hides both the text and the step sound.
		if (IsSelect || IsSelectPref) return;
		PromptInfomation.SetInfomationText(info);
		PromptInfomation.PromptInfomation.SetActive(true);
		GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(sound);
	}

	//开始做练习
	private void StartExercises() {
		_index = 0;
		PractiseStar.ResetPractiseStar();
		ShowExercise();
	}

	private void ShowExercise() {
		// Assumes the example has at least one test, since index 0 is read directly.
		TopicText.text = _example.tests[_index].topic;
		CalculateImg.CalculateImg.SetActive(true);
	}

	//键盘答案
	private void OnAnswer(string answer) {
		// The answer must match the stored string exactly. For example, "2.0" does not match "2".
		PractiseStar.UpdateStarSlider(answer.Equals(_example.tests[_index].answer));
		NextExercise();
	}

	private void NextExercise() {
		_index++;
		// With three tests, _index becomes 1 and 2, showing the next topic each time. At 3 the
		// results are shown instead.
		if (_index < _example.tests.Length) {
			ShowExercise();
			return;
		}
		// The slider value is truncated, so 2.9 counts as 2 stars.
		int starCount = (int)PractiseStar.StarSlider.value;
		PractiseResult._TestList = _example.tests;
		// Experience and gold are read from PlayerPrefs and sent back unchanged as exp and
		// goldCount.
		PractiseResult.PractiseCount = PlayerPrefs.GetInt("empiricalVal");
		PractiseResult.GoldCount = PlayerPrefs.GetInt("goldCount");
		PractiseResult.PractiseResultBg.SetActive(true);
		PractiseResult.SetPractiseResult(starCount);

		JsonData dataJson = new JsonData();
		dataJson["userId"] = ConfigXY.UserID;
		dataJson["examId"] = _example.id;
		dataJson["starCount"] = starCount;
		dataJson["exp"] = PractiseResult.PractiseCount;
		dataJson["goldCount"] = PractiseResult.GoldCount;
		StartCoroutine(new Request().IPostData("user/updateExpStar", dataJson.ToJson(), OnResultReady));
	}

	private void OnResultReady(string jsonResult) {
		UpdateUserExpStarResultModel result = jsonResult == null ? null : JsonUtility.FromJson<UpdateUserExpStarResultModel>(jsonResult);
		if (result == null || result.code != 0) {
			ShowDialog(result == null ? "成绩提交失败，请稍后重试！" : result.message);
			return;
		}
		// The totals are stored as strings under the ConfigXY keys.
		PlayerPrefs.SetString(ConfigXY.USER_EXP, result.data.totalExp.ToString());
		PlayerPrefs.SetString(ConfigXY.USER_STAR, result.data.totalStar.ToString());
		PlayerPrefs.SetString(ConfigXY.USER_GOLD, result.data.currentCoin.ToString());
	}

	private void ShowDialog(string text) {
		// Each call makes a new dialog under this object; none is reused.
		GameObject PromptDialog = Instantiate(Resources.Load("Prefab/PromptDialog")) as GameObject;
		PromptDialog.transform.SetParent(transform, false);
		PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(text);
	}
}

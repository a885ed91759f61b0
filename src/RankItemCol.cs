/*
 * Fills one leaderboard row: it loads the avatar and writes the nickname, level, star count and
 * study days. The top three ranks get a trophy image and every other rank gets its number as text.
 */
using UnityEngine;
using UnityEngine.UI;
public class RankItemCol : MonoBehaviour {
	public GameObject RankImage;//奖杯
	public GameObject UserRank;//排行榜
	public Image UserPic;//用户头像
	public Text UserLevel;//用户等级
	public Text UserNickName;//用户昵称
	public Text StarCount;//星星数
	public Text LearnDay;//学习天数

	public void SetRankListValue(string userPic,int level,int rankNum,string nickname,int starCount,int learnDay) {
			AsyncImageDownload.Instance.SetUserHeader(userPic , UserPic);
			UserNickName.text = nickname;
			// Ranks 1 to 3 pick a trophy sprite, e.g. rank 2 loads no.2. A rank of 0 or below also
			// enters this branch and keeps whatever sprite the image already had.
			if(rankNum < 4) {
			UserRank.SetActive (false);
			RankImage.SetActive (true);
			if (rankNum == 1) {
				RankImage.GetComponent<Image> ().sprite = Resources.Load ("RankListImg/no.1", typeof(Sprite)) as Sprite;
			} else if (rankNum == 2) {
				RankImage.GetComponent<Image> ().sprite = Resources.Load ("RankListImg/no.2", typeof(Sprite)) as Sprite;
			} else if(rankNum == 3) {
				RankImage.GetComponent<Image> ().sprite = Resources.Load ("RankListImg/no.3", typeof(Sprite)) as Sprite;
			}
		} else {
			// For rank 7 the trophy is hidden and the text child shows "7".
			UserRank.SetActive (true);
			RankImage.SetActive (false);
			UserRank.GetComponent<Text>().text = string.Format ("{0}",rankNum);

		}
			// The level is shown as given; RankScrollViewCol adds 1 before passing it.
			UserLevel.text = string.Format("Lv.{0}",level);
			StarCount.text = string.Format("{0}",starCount);
			LearnDay.text = string.Format("累计学习{0}天",learnDay);
	}
}

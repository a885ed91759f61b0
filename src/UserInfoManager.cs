using UnityEngine;

/// <summary>
/// Lazily created singleton. All profile state is read from and written to PlayerPrefs, not kept in
/// the instance.
/// </summary>
public class UserInfoManager
{
	private static UserInfoManager instance = null;
	
	private UserInfoManager() 
	{
		
	}
	
	public static UserInfoManager Instance {
		get {
			if(instance == null)
			{
				instance = new UserInfoManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Stores the whole profile as JSON, plus separate keys for values read on their own. Grade and
	/// term are URL-escaped, and a null grade is saved as 初一.
	/// </summary>
	public void saveUserData (UserData userData)
    {
        string userInfo = JsonUtility.ToJson(userData);
        PlayerPrefs.SetString(ConfigXY.USER_INFO, userInfo);
        PlayerPrefs.SetString(ConfigXY.USER_EXP, userData.userFinanceManager.totalExp.ToString());
        PlayerPrefs.SetString(ConfigXY.USER_STAR, userData.userFinanceManager.totalStar.ToString());
        PlayerPrefs.SetString(ConfigXY.USER_GOLD, userData.userFinanceManager.currentCoin.ToString());
        PlayerPrefs.SetString(ConfigXY.USER_LEARNED, userData.userFinanceManager.totaldays.ToString());
        PlayerPrefs.SetString(ConfigXY.USER_GRADE, userData.grade == null ? "初一" : WWW.EscapeURL(userData.grade));
        PlayerPrefs.SetString(ConfigXY.USER_TERM, WWW.EscapeURL(userData.vol.ToString()));
    }

    /// <summary>
    /// 传入用户当前的exp获得到当前获得经验在当前等级中占比多少 十等分
    /// </summary>
    /// <returns>十等分中的多少10%</returns>
    /// <param name="currExp">Curr exp.</param>
    public int GetLvexp(int currExp){
        int divHowMuch=0;
        // USER_LVS holds a bracketed, comma-separated list of level thresholds, such as
        // "[100,300,600]".
        string lvArray = PlayerPrefs.GetString(ConfigXY.USER_LVS);
        lvArray = lvArray.Replace("[", string.Empty).Replace("]", string.Empty);
        string[] lvs = lvArray.Split(',');
		int j = 0;
		// Scans from the top for the highest threshold below currExp; j is the one after it (the
		// first not below currExp, the last at most). If none is below, j stays 0.
		for (int i = lvs.Length - 1; i >= 0; i--) {
			if(int.Parse(lvs[i])<currExp){
				j = i < lvs.Length - 1 ? i + 1 : i;
				break;
			}
		}
		// 用户当前级别的开始经验值
		int baseExp = 0;
		if (j > 0) {
			baseExp = int.Parse(lvs [j - 1]);
		}
		// 用户当前级别的结束经验值
		int endExp=int.Parse(lvs [j]);
		// 获取在当前等级中大约占多少百分比
		divHowMuch = (currExp - baseExp) / ((endExp - baseExp) / 10);
        return divHowMuch;
    }

    /// <summary>
    /// 更新本地用户信息
    /// </summary>
    /// <param name="feildName">Feild name.</param>
    /// <param name="value">Value.</param>
    public void updateLoaclUserInfo(string feildName,string value){
        string userInfo = PlayerPrefs.GetString(ConfigXY.USER_INFO);
        var userData = JsonUtility.FromJson<UserData>(userInfo);
        switch(feildName){
            case "vip":
                userData.vip =value;
                break;
			case "nickname":
				userData.nickname =value;
				break;
			case "avatar":
				userData.avatar =value;
				break;
        }

        PlayerPrefs.SetString(ConfigXY.USER_INFO, JsonUtility.ToJson(userData));
    }

	/// <summary>
	/// Determines whether this instance is vip.
	/// </summary>
	/// <returns><c>true</c> if this instance is vip; otherwise, <c>false</c>.</returns>
	public bool IsVip()
	{
		string userInfo = PlayerPrefs.GetString(ConfigXY.USER_INFO);
		var userData = JsonUtility.FromJson<UserData>(userInfo);
		if(userData.vip!=null)
		{
			// vip is kept as text, such as the "true" written after a successful redeem.
			return bool.Parse(userData.vip);
		}
		else
		{
			return false;
		}

	}

	/// <summary>
	/// 获取当前学习的册 
	/// </summary>
	/// <returns>The curr term code.</returns>
	public int GetCurrTermCode()
	{
		string vol = PlayerPrefs.GetString(ConfigXY.USER_TERM);
		// An unset or empty term reads as 0.
		if (vol != null && !vol.Equals(string.Empty))
		{
			return int.Parse(vol);
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// 获取当前学习的 单元code
	/// </summary>
	/// <returns>The curr grade code.</returns>
	public int GetCurrGradeCode()
	{
        // Grade was URL-escaped when saved. Unknown grades keep the default of 211.
        var grade = WWW.UnEscapeURL(PlayerPrefs.GetString(ConfigXY.USER_GRADE));
		//默认为初一上册
		int gradeCode = 211;
		switch (grade)
        {
		case "初一":
			gradeCode = 211;
			break;
		case "初二":
			gradeCode = 212;
			break;
		case "初三":
			gradeCode = 213;
			break;
		case "中考":
			gradeCode = 231;
			break;
		}
		return gradeCode;
	}

    /// <summary>
    /// 返回user_id
    /// </summary>
    /// <returns>The user identifier.</returns>
    public string GetUserId(){
        var userInfo = JsonUtility.FromJson<UserData>(PlayerPrefs.GetString(ConfigXY.USER_INFO));
        return userInfo.id.ToString();
    }

	/// <summary>
	/// 获取用户数据
	/// </summary>
	/// <returns>The user data.</returns>
	public UserData GetUserData(){
		return JsonUtility.FromJson<UserData>(PlayerPrefs.GetString(ConfigXY.USER_INFO));
	}
	/// <summary>
	/// 获取正在学习的课程Id
	/// </summary>
	/// <returns>The course identifier.</returns>
	public  int GetCourseId(){
		UserData userInfo =this.GetUserData();
		int course_id=1;
		switch (userInfo.grade)
		{
		case "初一":
			if (userInfo.vol == 0)
			{
				course_id = 1;
			}
			else
			{
				course_id = 2;
			}
			break;
		case "初二":
			if (userInfo.vol == 0)
			{
				course_id = 3;
			}
			else
			{
				course_id = 4;
			}
			break;
		case "初三":
			if (userInfo.vol == 0)
			{
				course_id = 5;
			}
			else
			{
				course_id = 6;
			}
			break;
		case "中考":
			course_id = 7;
			break;
		default:
			break;
		}
		return course_id;
	}

}

/*
 * Static helpers that turn a positive int into Chinese numeral text or into a Roman numeral
 * string.
 */
using System.Collections.Generic;
using UnityEngine;

public class NumberSwitchController {
	
	private static Dictionary<string,int> dic;
	
	/// <summary>
	/// Maps the leading digit to a character, appends a place word picked by the digit count, then
	/// recurses on the rest. For example 15 gives 一, replaced by 十 for two digits, then 五, so 十五;
	/// 20 gives 二十 because the remaining 0 matches no case and adds nothing.
	/// </summary>
	public static string NumberToChinese(int number){
		string result = string.Empty;
		string numberStr = number.ToString ();
		switch (numberStr.Substring (0, 1)) {
		case "1":
			result = "一";
			break;
		case "2":
			result = "二";
			break;
		case "3":
			result = "三";
			break;
		case "4":
			result = "四";
			break;
		case "5":
			result = "五";
			break;
		case "6":
			result = "六";
			break;
		case "7":
			result = "七";
			break;
		case "8":
			result = "八";
			break;
		case "9":
			result = "九";
			break;
		}
		if (numberStr.Length > 1) {
			switch (numberStr.Length) {
			case 2:
				if(result.Equals("一")){
					result = "十";
				}else{
					result += "十";
				}
				break;
			case 6:
				result += "十";
				break;
			case 3:
			case 7:
				result += "百";
				break;
			case 4:
				result += "千";
				break;
			case 5:
				result += "万";
				break;
			default:
				result += string.Empty;
				break;
			}
			
			// The rest is re-parsed as int, so zeros after the lead digit are dropped and read as
			// 零; for example, 23 gives 二十 then 三, and 105 gives 一百, 零, then 五.
			if (numberStr [1] == '0' && int.Parse (numberStr.Substring (1, numberStr.Length - 1)) != 0) {
				result += "零";
			}
			result += NumberToChinese (int.Parse (numberStr.Substring (1, numberStr.Length - 1)));
		}
		return result;
	}

	//转换罗马文
	public static string GetLoumaNumber(int n){
		int[] ak = new int[13];  
		string[] aw = new string[13];  
		int j = 0;
		string s = string.Empty;
		ak[0] = 1000; ak[1] = 900; ak[2] = 500; ak[3] = 400; ak[4] = 100; ak[5] = 90; ak[6] = 50; ak[7] = 40; ak[8] = 10; ak[9] = 9; ak[10] = 5; ak[11] = 4; ak[12] = 1; 

		aw[0] = "M"; 
		aw[1] = "CM"; 
		aw[2] = "D"; 
		aw[3] = "CD"; 
		aw[4] = "C";  
		aw[5] = "XC";  
		aw[6] = "L";  
		aw[7] = "XL";  
		aw[8] = "X";  
		aw[9] = "IX";  
		aw[10] = "V";  
		aw[11] = "IV";  
		aw[12] = "I"; 
		// Zero or negative input returns an empty string; for positive input the last pair, 1,
		// always brings n to zero, so j stays in range.
		while (n > 0) 
		{  
			while (n >= ak[j])  
			{ 
				n = n - ak[j];  
				s = s + aw[j]; 
			}  
			j = j + 1;  
		} 
		return s;
	}
}

/*
 * Practice shapes: a PractiseModel names a group of ExamsItem entries, each carrying its play url,
 * texts, reward values, state and summary.
 */
using System;

[Serializable]
public class PractiseModel
{
	public string name;
	public ExamsItem[] exams;
}

[Serializable]
public class ExamsItem {

	public int id;
	public string text;
	public string playUrl;
	public string summary;
	public string speak;
	public string analysis;
	public int star;
	public int vip;
	public int exp;
	public int coin;
	public string chapterName;
	public StateModel state;
	public SummaryModel sum;
}

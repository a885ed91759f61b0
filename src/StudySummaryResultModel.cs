/*
 * Learning-summary response: completion and accuracy rates, renZhenDu, study days and the exams
 * and tests still needing work, inside the standard envelope.
 */
using System;

[Serializable]
public class StudySummaryModel
{
	public string id;
	public string userId;
	public double completionRate;
	public double accuracy;
	public double renZhenDu;
	public int needRestudyExamCount;
	public int studyDays;
	public ExamsItem[] needExamAndTests;
}
[Serializable]
public class StudySummaryResultModel {
	public int code;
	public string message;
	public StudySummaryModel data;
	public int totalCount;
	public int type;
	public string lvs;
}

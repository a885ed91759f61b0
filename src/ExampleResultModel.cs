/*
 * Serializable shapes for a question response: TestsItem describes one question with its answer,
 * analysis and options text, and ExampleResultModel wraps ExampleModel data in a code and message
 * envelope.
 */
using System;

[Serializable]
public class TestsItem
{
	public int id;
	public string createTime;
	public int type;
	public string topic;
	public string answer;
	public string analysis;
	public string keyPoint;
	public string detailAnswer;
	public string comment;
	public string option;
	public int level;
	public string chapter;
}

[Serializable]
public class ExampleResultModel {

	public int code;
	public string message;
	public ExampleModel data;
	public int totalCount;
	public string lvs;
}

/*
 * Response carrying one KnowledgeInfo object with only code and message beside it.
 */
using System;

[Serializable]
public class QueryKnowledgeResult

{
	public int code;
	public string message;
	public KnowledgeInfo data; 
}

/*
 * Response envelope whose data is an array of practice groups, each a PractiseModel.
 */
using System;

[Serializable]
public class PractiseResultModel {

	public int code;
	public string message;
	public PractiseModel[] data;
	public int totalCount;
	public int type;
	public string lvs;
	public int vip;
}

/*
 * Verification-code response whose data payload is a single plain string.
 */
using System;

[Serializable]
public class GetVerCodeResult {

	public int code;
	public string message;
	public string data;
}

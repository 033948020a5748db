/*
 * Inspector test component with no behaviour, holding string fields of several kinds.
 */
using UnityEngine;

[AddComponentMenu("Tests/AttributeTest")]
public class FindStringsTest : MonoBehaviour {
	public static string staticField;
	private string privateField;
	[HideInInspector]
	public string hiddenField;
	public string targetField;
	public string[] arrayField;
}

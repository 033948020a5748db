/*
 * Inspector test component with no behaviour, holding fields of several kinds: static, value,
 * hidden, plain object and Unity references.
 */
using UnityEngine;

[AddComponentMenu("Tests/AttributeTest")]
public class AttributeTest : MonoBehaviour {
	public static Object staticField;
	public int valueField;
	[HideInInspector]
	public Object hiddenField;
	public object systemField;
	
	public Object targetUnityField;
	public Object targetUnityField2;
}

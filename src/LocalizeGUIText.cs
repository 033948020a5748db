/*
 * On Start, translates the attached GUIText's text, using its current text as the key.
 */
using UnityEngine;

[AddComponentMenu("Localization/LocalizeGUIText")]
public class LocalizeGUIText : MonoBehaviour
{
	protected void Start()
	{
		guiText.text = Localization.Translate(guiText.text);
	}
}

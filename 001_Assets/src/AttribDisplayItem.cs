/*
 * Shows one attribute as its localized name and its numeric value, turned into text by
 * concatenating it with an empty string.
 */
using UnityEngine;
using UnityEngine.UI;
using Prosper;
using Prosper.Attributes;
using Prosper.Localization;

public class AttribDisplayItem : MonoBehaviour
{
	public Text AttributeLabel;
	public Text AttributeValue;

	public void Setup( Attrib attrib, double value )
	{
		AttributeLabel.text = Localize.GetAttributeName( attrib );
		AttributeValue.text = value + string.Empty;
	}
}

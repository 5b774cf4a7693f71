/*
 * Property attribute that stores only one string, the name given for a label getter function.
 */
using UnityEngine;

public sealed class CustomElementLabels : PropertyAttribute
{
	public string NameOfLabelGetterFunction;

	public CustomElementLabels(string nameOfLabelGetterFunction)
	{
		NameOfLabelGetterFunction = nameOfLabelGetterFunction;
	}
}

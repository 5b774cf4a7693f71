/*
 * Fills four parallel text columns with one row per attribute of a group: localized name, base
 * value, modifier amount and final value. Setup rejects null input, clears the columns, and then
 * appends each row with a trailing newline so the columns line up row by row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Prosper;
using Prosper.Attributes;
using Prosper.Localization;

public class AttribDisplayGroup : MonoBehaviour
{
	public Text GroupName;
	public Text Labels;
	public Text Base;
	public Text Mod;
	public Text Final;

	Stats _stats;

	public void Setup( AttribGroup group, IStats stats )
	{
		if( group == null || stats == null )
		{
			throw new ArgumentNullException( 
				string.Format("Could not set up Attribute Group. Group: {0}, Stats: {1}", group, stats ) );
		}

		// The loop below appends, so the columns must be cleared first or rows from an earlier
		// Setup would pile up; GroupName is simply overwritten.
		Clear();

		// Base values and modifiers are read through the concrete Stats type, not through IStats.
		_stats = stats as Stats;

		GroupName.text = group.ContainerName;
		foreach( var attrib in group.Attributes )
		{
			Labels.text		+= Localize.GetAttributeName( attrib ) + "\n";
			Base.text		+= _stats.BaseStats[ attrib ] + "\n";
			// The modifier column shows what the modifiers yield when applied to that attribute's
			// base value.
			Mod.text 		+= _stats.Modifiers.GetModifyValue( attrib, _stats.BaseStats[ attrib ] ) + "\n";
			Final.text 		+= _stats[ attrib ] + "\n";
		}
	}

	void Clear()
	{
		Labels.text = string.Empty;
		Base.text	= string.Empty;
		Mod.text	= string.Empty;
		Final.text 	= string.Empty;
	}
}

/*
 * A Unity property attribute carrying an optional enum name for a drawer.
 */
using UnityEngine;
public class EnumFlagAttribute : PropertyAttribute
{
	public string enumName;
	
	public EnumFlagAttribute() { }

	public EnumFlagAttribute(string name)
	{
		enumName = name;
	}
}

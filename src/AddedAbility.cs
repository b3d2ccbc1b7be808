/*
 * Serializable record pairing an ability type with a value and step counts.
 */
using UnityEngine;
using System;


[Serializable]
public class AddedAbility
{
	public eAbilityType _type;

	public float _value;
	public int _DefaultStep = 1;
	public int _Step = 1;
}

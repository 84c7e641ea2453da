/*
 * Component holding a turret rotation limit and elevation tables.
 */
using System.Collections.Generic;

using UnityEngine;


public class ArmorModuleData : MonoBehaviour
{
	public FloatRange rotLimit;

	public Dictionary<float, float> minElevation;

	public Dictionary<float, float> maxElevation;
}

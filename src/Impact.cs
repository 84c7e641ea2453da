/*
 * Records one shell strike on armour: the armour tag, hit point, thickness, entry and normal
 * angles, penetration loss, and whether the shell penetrated or ricocheted. GetEffectiveThickness
 * passes the tag and thickness to ArmorCalculator, together with the angle that suits the shell
 * type.
 */
using System;
using UnityEngine;

[Serializable]
public struct Impact {
	// Armor info
	public string tag;
	public Vector3 HitPoint;
	public float thickness;
	public float entryAngle;
	public float normAngle;
	public float penLoss;
	// Shell status
	public bool penetrated;
	public bool ricocheted;
	public float penetration;
	/// =-------------------------------------------------------------------------=
	public Impact(
		string tag, Vector3 hitPoint, float thickness, float entryAngle, float normAngle, float penLoss,
		bool penetrated, bool ricocheted, float penetration)
	{
		this.tag = tag;
		this.HitPoint = hitPoint;
		this.thickness = thickness;
		this.entryAngle = entryAngle;
		this.normAngle = normAngle;
		this.penLoss = penLoss;
		this.penetrated = penetrated;
		this.ricocheted = ricocheted;
		this.penetration = penetration;
	}
	/// =-------------------------------------------------------------------------=
	public float GetEffectiveThickness(string shellType) {
		// Only the exact, case-sensitive string "HE_HESH" uses the entry angle. Every other shell
		// type uses the normal angle.
		float angle = (shellType == "HE_HESH") ? this.entryAngle : this.normAngle;
		return ArmorCalculator.EffectiveThickness(this.tag, this.thickness, angle);
	}
}

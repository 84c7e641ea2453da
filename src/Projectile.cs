/*
 * Holds one shot's state: shell type, caliber, current penetration with its starting value kept
 * apart, plus direction, hit point, flight distance and an initiated flag. The constructors zero
 * the last four fields.
 */
using System;
using UnityEngine;

public struct Projectile
{
	public Projectile(string type, float caliber, float penetration, float normalization, float ricochetAngle)
	{
		this.Type = type;
		this.Caliber = caliber;
		this.Penetration = penetration;
		this.StartPenetration = penetration;
		this.Normalization = normalization;
		this.RicochetAngle = ricochetAngle;
		this.Direction = Vector3.zero;
		this.HitPoint = Vector3.zero;
		this.Initiated = false;
		this.FlyDistance = 0f;
	}

	public Projectile(string type, float caliber, float penetration)
	{
		// Normalization and ricochet angle come from the shared shell table; an unknown type gets
		// AP's values, since GetByType falls back to AP.
		ShellData shellData = Shell.GetByType(type);
		this.Type = type;
		this.Caliber = caliber;
		this.Penetration = penetration;
		this.StartPenetration = penetration;
		this.Normalization = shellData.Normalization;
		this.RicochetAngle = shellData.RicochetAngle;
		this.Direction = Vector3.zero;
		this.HitPoint = Vector3.zero;
		this.Initiated = false;
		this.FlyDistance = 0f;
	}

	public string Type;

	public float Caliber;

	public float Penetration;

	public float Normalization;

	public float RicochetAngle;

	public Vector3 Direction;

	public Vector3 HitPoint;

	public bool Initiated;

	public float FlyDistance;

	public float StartPenetration;
}

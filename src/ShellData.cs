/*
 * Stores per-shell-type parameters that are set once in the constructor and exposed only through
 * read-only properties. Shell holds the shared instances, and Projectile copies normalization and
 * ricochet angle from them.
 */
using System;

public class ShellData
{
	/// <summary>
	/// Shell passes the arguments by position, so the order matters: AP's 5 and 70 land in
	/// normalization and ricochetAngle, and its 0.25 in penetrationLoss.
	/// </summary>
	public ShellData(string type, float normalization, float ricochetAngle, float penetrationLoss, bool predetonation, bool splash, bool rule3caliber)
	{
		this.type = type;
		this.normalization = normalization;
		this.ricochetAngle = ricochetAngle;
		this.penetrationLoss = penetrationLoss;
		this.predetonation = predetonation;
		this.splash = splash;
		this.rule3caliber = rule3caliber;
	}

	public string Type
	{
		get
		{
			return this.type;
		}
	}

	public float Normalization
	{
		get
		{
			return this.normalization;
		}
	}

	public float RicochetAngle
	{
		get
		{
			return this.ricochetAngle;
		}
	}

	public float PenetrationLoss
	{
		get
		{
			return this.penetrationLoss;
		}
	}

	public bool Predetonation
	{
		get
		{
			return this.predetonation;
		}
	}

	public bool Splash
	{
		get
		{
			return this.splash;
		}
	}

	public bool Rule3caliber
	{
		get
		{
			return this.rule3caliber;
		}
	}

	private string type;

	private float normalization;

	private float ricochetAngle;

	private float penetrationLoss;

	private bool predetonation;

	private bool splash;

	private bool rule3caliber;
}

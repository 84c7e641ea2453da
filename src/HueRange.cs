/*
 * Holds two hue endpoints kept within 0 to 1 and maps a thickness onto a hue between them.
 * ThicknessToColor32 normalises the thickness against the given bounds, interpolates between min
 * and max, and turns the result into a fully saturated, full-brightness colour through HSBColor.
 * Equality and the == and != operators compare the two endpoints exactly.
 */
using System;
using UnityEngine;

[Serializable]
public struct HueRange {
	private float min_;
	private float max_;
	/// =-------------------------------------------------------------------------=
	public HueRange(float min, float max) {
		// Both endpoints are clamped, so any value passed in ends up between 0 and 1.
		min_ = Mathf.Clamp01(min);
		max_ = Mathf.Clamp01(max);
	}
	/// =-------------------------------------------------------------------------=
	public float min {
		get {
			return min_;
		}
		set {
			min_ = Mathf.Clamp01(value);
		}
	}
	/// =-------------------------------------------------------------------------=
	public float max {
		get {
			return max_;
		}
		set {
			max_ = Mathf.Clamp01(value);
		}
	}
	/// =-------------------------------------------------------------------------=
	public float range {
		get {
			// Abs keeps the width positive even after Invert has made min greater than max.
			return Mathf.Abs(max_ - min_);
		}
	}
	/// =-------------------------------------------------------------------------=
	public float mid {
		get {
			return (min_ + max_) * 0.5f;
		}
	}
	/// =-------------------------------------------------------------------------=
	public void Invert() {
		// Swapping the endpoints reverses the thickness-to-hue mapping. Both values stay clamped
		// because they were clamped when set.
		float tmp = min_;
		min_ = max_;
		max_ = tmp;
	}
	/// =-------------------------------------------------------------------------=
	/// return Color with specified Hue and maximum Saturation and Brightness
	/// <param name="value">value to convert</param>
	public static Color32 ToColor32(float value) {
		// The hue is clamped and paired with saturation 1 and brightness 1. The resulting Color
		// converts implicitly to Color32.
		value = Mathf.Clamp01(value);
		HSBColor hsbColor = new HSBColor(value, 1.0f, 1.0f);
		return hsbColor.ToColor();
	}
	/// =-------------------------------------------------------------------------=
	/// return Color with specified Hue and maximum Saturation and Brightness
	/// <param name="value">value to convert</param>
	public static Color ToColor(float value) {
		value = Mathf.Clamp01(value);
		return (new HSBColor(value, 1.0f, 1.0f)).ToColor();
	}
	/// =-------------------------------------------------------------------------=
	public Color32 ThicknessToColor32(float minThickness, float maxThickness, float thickness) {
		// For example, with min 0.2, max 0.6 and a thickness of 50 in the range 0 to 100, t is 0.5
		// and the hue is 0.4. Mathf.Lerp clamps t, so thicknesses outside the bounds give the
		// endpoint hue.
		float thickness01 = (thickness - minThickness) / (maxThickness - minThickness);
		float value = Mathf.Lerp(min_, max_, thickness01);
		return ToColor32(value);
	}
	/// =-------------------------------------------------------------------------=
	public override bool Equals(object obj) {
		// The exact type check makes null or any boxed value of another type compare unequal.
		if (obj == null || obj.GetType() != typeof(HueRange)) {
			return false;
		}
		HueRange other = (HueRange)obj;
		return min_ == other.min_ && max_ == other.max_;
	}
	/// =-------------------------------------------------------------------------=
	public override int GetHashCode() {
		// Each endpoint is scaled to 0–65535, with min in the high 16 bits and max in the low 16
		// bits. For example, min 0 and max 1 give 0 and 65535, so the hash is 65535.
		ushort hi = Convert.ToUInt16(min_ * System.UInt16.MaxValue);
		ushort lo = Convert.ToUInt16(max_ * System.UInt16.MaxValue);
		return (hi << 16) + lo;
	}
	/// =-------------------------------------------------------------------------=
	public static bool operator ==(HueRange left, HueRange right) {
		// An exact float comparison, matching Equals.
		return left.min_ == right.min_ && left.max_ == right.max_;
	}
	/// =-------------------------------------------------------------------------=
	public static bool operator !=(HueRange left, HueRange right) {
		return left.min_ != right.min_ || left.max_ != right.max_;
	}
}

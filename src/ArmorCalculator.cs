/*
 * Simulates a shell fired from the main camera through a screen point. It collects the colliders
 * along the ray, turns each into an Armor value, and walks the hits in order with the collision
 * rule for the current shell type, recording one Impact per hit. One Projectile is passed by ref
 * through the GenImpacts and Collide methods, which update its hit point, direction, remaining
 * penetration and jet state as the walk goes on. Results go into one static list and one static
 * hit buffer, both reused on every call. Settings changes reach curProjectile through a handler
 * registered in the static constructor.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ArmorCalculator
{
    /// <summary>
    /// Shared result list that GetImpacts clears and refills; a caller holding the returned list
    /// sees its contents replaced by the next call.
    /// </summary>
    private static List<Impact> impact = new List<Impact>(16);
    /// <summary>
    /// Fixed buffer of 16 slots, so a single cast records at most 16 surfaces.
    /// </summary>
    private static RaycastHit[] hit = new RaycastHit[16];

    /// <summary>
    /// Projectile of the latest simulation; GetImpacts rebuilds it from Settings on each call, and
    /// OnSettingsChanged patches it between calls.
    /// </summary>
    public static Projectile curProjectile = new Projectile(Settings.shellType, Settings.caliber, Settings.penetration);

    private static System.Action bm;

    static ArmorCalculator()
    {
        // Runs once, on first use of the class, so the handler is in place before any simulation
        // reads curProjectile.
        Settings.OnChange += OnSettingsChanged;
    }

    /// <summary>
    /// Cast a ray and store all hit information, return hit amount.
    /// </summary>
    private static int Hit(ref Ray ray, RaycastHit[] hits)
    {
        int count = 0;
        for (int i = 0; i < hits.Length; ++i)
        {
            if (Physics.Raycast(ray, out hits[i]))
            {
                ++count;
                // Physics.Raycast reports only the nearest collider, so the next cast starts
                // 0.00005 units past this point along the ray to reach the surface behind it. The
                // ray is passed by ref, so the caller's ray is moved as well.
                ray.origin = hits[i].point + ray.direction * 0.00005f;
            }
            else break;
        }
        return count;
    }

    /// <summary>
    /// Get all projectiles' points of impact at mouse position under the penetration conditions of <see cref="Settings"/>.
    /// </summary>
    public static List<Impact> GetImpacts()
    {
        return GetImpacts(Input.mousePosition);
    }

    /// <summary>
    /// Get all projectiles' points of impact at <c>pos</c> under the penetration conditions of <see cref="Settings"/>.
    /// </summary>
    public static List<Impact> GetImpacts(Vector2 pos)
    {
        return GetImpacts(new Vector3(pos.x, pos.y, 0.0f));
    }

    /// <summary>
    /// Get all projectiles' points of impact at the <c>Vector3</c> <c>pos</c> under the penetration conditions of <see cref="Settings"/>.
    /// </summary>
    public static List<Impact> GetImpacts(Vector3 pos)
    {
        // The ray goes from the camera through the given pixel; the overloads above pass a z of 0.
        Ray ray = Camera.main.ScreenPointToRay(pos);

        // log current projectile's status
        curProjectile = new Projectile(Settings.shellType, Settings.caliber, Settings.penetration);
        curProjectile.HitPoint = ray.origin;
        curProjectile.Direction = ray.direction;

        // start simulation
        impact.Clear();
        // A type string not listed here leaves the list empty, so the caller gets no impacts.
        switch (curProjectile.Type)
        {
            case "HEAT":
                GenImpacts_HEAT(ref curProjectile, ref impact);
                break;
            case "AP":
            case "APCR":
                GenImpacts_AP_APCR(ref curProjectile, ref impact);
                break;
            case "HE":
            case "HESH":
            case "HE/HESH":
                GenImpacts_HE_HESH(ref curProjectile, ref impact);
                break;
        }
        return impact;
    }

    // Get List<Impact> of all projectile types.
    private static void GenImpacts_HEAT(ref Projectile projectile, ref List<Impact> impacts)
    {
        impacts.Clear();
        Ray ray = new Ray(projectile.HitPoint, projectile.Direction);
        int number_of_hit = Hit(ref ray, hit);
        if (hit == null || hit.Length == 0)
            return;
        int bounceCount = 0;  // bounce check
        for (int i = 0; i < number_of_hit; ++i)
        {
            Armor armor = Armor.Create(ref hit[i]);
            Impact imp;
            // CollideHEAT measures jet travel from the previous impact's point; the first hit
            // passes Vector3.zero, which it uses only if the projectile is already marked as
            // initiated.
            if (impacts.Count > 0)
                imp = CollideHEAT(ref projectile, ref armor, hit[i].point, impacts.GetLast<Impact>().HitPoint);
            else
                imp = CollideHEAT(ref projectile, ref armor, hit[i].point, Vector3.zero);

            impacts.Add(imp);

            // Once the remaining penetration is spent, no later surface can be reached.
            if (projectile.Penetration <= 0)  // overpenetration check
                return;

            // A ricochet ends this walk; otherwise a penetrated plate tagged "armor" ends it,
            // while a penetrated spaced plate or outer module lets the loop go on to the next
            // surface behind it.
            if (imp.ricocheted)
            {
                ++bounceCount;
                // The counter starts at 0, so this returns on the very first ricochet: a HEAT
                // trace ends at its first deflection.
                if (bounceCount >= 1)
                    return;
                ray = new Ray(projectile.HitPoint, projectile.Direction);
                number_of_hit = Hit(ref ray, hit);
                if (number_of_hit == 0)
                    return;
                i = -1;
            }
            else if (imp.penetrated && (armor.Tag == "armor"))
                return;
        }
    }

    private static void GenImpacts_AP_APCR(ref Projectile projectile, ref List<Impact> impacts)
    {
        impacts.Clear();
        Ray ray = new Ray(projectile.HitPoint, projectile.Direction);
        int number_of_hit = Hit(ref ray, hit);
        if (hit == null || hit.Length == 0)
            return;
        int bounceCount = 0; // bounce check
        for (int i = 0; i < number_of_hit; ++i)
        {
            Armor armor = Armor.Create(ref hit[i]);
            // AP and APCR take no previous point, because they have no jet whose strength falls
            // with distance.
            Impact imp = CollideAP_APCR(ref projectile, ref armor, hit[i].point);

            impacts.Add(imp);

            if (projectile.Penetration <= 0)  // overpenetration check
                return;

            if (imp.ricocheted)
            {
                ++bounceCount;
                // The first ricochet recasts from the impact point along the reflected direction;
                // the second ends the walk, so an AP or APCR shell is traced through at most one
                // bounce.
                if (bounceCount >= 2)
                    return;
                ray = new Ray(projectile.HitPoint, projectile.Direction);
                number_of_hit = Hit(ref ray, hit);
                if (number_of_hit == 0)
                    return;
                // Set to -1 so that the loop's ++i restarts at 0 over the newly cast hits.
                i = -1;
            }
            else if (imp.penetrated && (armor.Tag == "armor"))
                return;
        }
    }

    private static void GenImpacts_HE_HESH(ref Projectile projectile, ref List<Impact> impacts)
    {
        impacts.Clear();
        Ray ray = new Ray(projectile.HitPoint, projectile.Direction);
        int number_of_hit = Hit(ref ray, hit);
        // This walk never recasts: the shell is traced along its first ray only.
        for (int i = 0; i < number_of_hit; ++i)
        {
            Armor armor = Armor.Create(ref hit[i]);
            Impact imp = CollideHE_HESH(ref projectile, ref armor, hit[i].point);

            impacts.Add(imp);

            // As with AP, the shell stops in the first armor it passes or the plate that stops
            // it; like HEAT, it stops on a ricochet.
            if (projectile.Penetration <= 0 || imp.ricocheted || (imp.penetrated && (armor.Tag == "armor")))
                return;
        }
    }

    private static float CalcEntryAngle(ref Vector3 normal, ref Vector3 direction)
    {
        // Angle between the surface normal and the reversed flight direction, from 0 to 180
        // degrees: 0 is a head-on hit and 90 grazes the surface.
        return Vector3.Angle(normal, -direction);
    }

    private static float Normalize(float entryAngle, float thickness, float caliber, float normalization)
    {
        // The entry angle is turned toward the normal by the shell's normalization, which is
        // scaled up when the caliber is at least twice the thickness. Example: caliber 100,
        // thickness 40, normalization 5 gives 5 * 1.4 * 100 / 40 = 17.5, so 60 degrees becomes
        // 42.5; with caliber 60 it would be 55. Results are clamped to 0..90.
        if (caliber >= 2.0f * thickness)
        {
            // A zero-thickness plate reaches this branch for any non-negative caliber; returning 0
            // avoids dividing by zero and treats the hit as head-on.
            if (thickness == 0.0f) return 0.0f;
            normalization *= 1.4f * caliber / thickness;
            return Mathf.Clamp(entryAngle - normalization, 0.0f, 90.0f);
        }
        else
            return Mathf.Clamp(entryAngle - normalization, 0.0f, 90.0f);
    }

    public static float EffectiveThickness(string tag, float thickness, float angle)
    {
        // Only these tags are sloped by angle; track and surveyingDevice count their flat
        // thickness whatever the angle.
        if (tag == "armor" || tag == "spaced" || tag == "gun")
        {
            float cosAlpha = Mathf.Cos(Mathf.Deg2Rad * angle);
            // Line-of-sight thickness is thickness / cos(angle); 20 at 60 degrees gives 40.
            // 90 degrees, whose cosine in float is a hair below 0, is mapped to infinity.
            return cosAlpha <= 0.0f ? float.PositiveInfinity : thickness / cosAlpha;
        }
        return thickness;
    }

    public static Impact CollideHE_HESH(ref Projectile projectile, ref Armor armor, Vector3 hitPoint)
    {
        // projectile information
        float entryAngle = CalcEntryAngle(ref armor.Normal, ref projectile.Direction);
        projectile.HitPoint = hitPoint;

        // Tracks and surveying devices absorb their flat thickness at any angle and never deflect;
        // penetrated means some penetration is left after subtracting it, and the angles are
        // stored as 0.
        if (armor.Tag == "track" || armor.Tag == "surveyingDevice")
        {
            bool penetrated = (projectile.Penetration - armor.Thickness > 0.0f);
            projectile.Penetration -= armor.Thickness;
            return new Impact(
                    armor.Tag,
                    projectile.HitPoint,
                    armor.Thickness,
                    0.0f,
                    0.0f,
                    armor.Thickness,
                    penetrated,
                    false,
                    projectile.Penetration
                );
        }

        // A gun costs its flat thickness the same way; the normalized angle is only recorded in
        // the Impact.
        if (armor.Tag == "gun")
        {
            float normEntryAngle = Normalize(entryAngle, armor.Thickness, projectile.Caliber, projectile.Normalization);
            bool penetrated = (projectile.Penetration - armor.Thickness > 0.0f);
            projectile.Penetration -= armor.Thickness;
            return new Impact(
                    armor.Tag,
                    projectile.HitPoint,
                    armor.Thickness,
                    entryAngle,
                    normEntryAngle,
                    armor.Thickness,
                    penetrated,
                    false,
                    projectile.Penetration
                );
        }

        // No ricochet when the caliber overmatches the plate (at least three times its thickness,
        // e.g. 120 against 40) or the entry angle is below the shell's ricochet angle; the plate
        // is then tested at the normalized angle.
        if (projectile.Caliber >= 3.0f * armor.Thickness || entryAngle < projectile.RicochetAngle)
        {
            float normEntryAngle = Normalize(entryAngle, armor.Thickness, projectile.Caliber, projectile.Normalization);
            float residualPenetration;
            bool penetrated = armor.TryPenetrate(normEntryAngle, projectile.Penetration, out residualPenetration);
            // When the plate stops the shell, TryPenetrate sets the residual to 0, so the whole
            // remaining penetration counts as consumed and the caller's walk stops.
            float consumedPenetration = projectile.Penetration - residualPenetration;
            projectile.Penetration = residualPenetration;
            return new Impact(
                    armor.Tag,
                    projectile.HitPoint,
                    armor.Thickness,
                    entryAngle,
                    normEntryAngle,
                    consumedPenetration,
                    penetrated,
                    false,
                    projectile.Penetration
                );
        }

        // Ricochet: a quarter of the penetration is lost (200 becomes 150) and the flight
        // direction is mirrored about the surface normal.
        float penetrationLost = 0.25f * projectile.Penetration;
        projectile.Penetration -= penetrationLost;
        projectile.Direction = Vector3.Reflect(projectile.Direction, armor.Normal);
        return new Impact(
                armor.Tag,
                projectile.HitPoint,
                armor.Thickness,
                entryAngle,
                entryAngle,
                penetrationLost,
                false,
                true,
                projectile.Penetration
            );
    }

    public static Impact CollideHEAT(ref Projectile projectile, ref Armor armor, Vector3 hitPoint, Vector3 lastHitPoint)
    {
        // projectile information
        float entryAngle = ArmorCalculator.CalcEntryAngle(ref armor.Normal, ref projectile.Direction);
        projectile.HitPoint = hitPoint;

        // Once the jet exists, penetration falls with the distance flown since the previous impact
        // by a factor of 1 - 0.5 * distance: 0.4 units turns 100 into 80, and 2 units or more
        // leaves zero or less, which ends the caller's walk.
        if (projectile.Initiated)  // if the projectile has initiated the jet
        {
            float distance = Vector3.Distance(hitPoint, lastHitPoint);
            float lossRatio = 0.5f * distance;
            projectile.Penetration *= 1.0f - lossRatio;
            projectile.FlyDistance = distance;
        }

        // Outer modules start the jet whatever the angle and absorb their flat thickness; their
        // angles are stored as -0.
        if (armor.IsOuterModule)
        {
            projectile.Initiated = true;
            projectile.Penetration -= armor.Thickness;
            bool penetrated = (projectile.Penetration > 0.0f);
            return new Impact(
                    armor.Tag,
                    projectile.HitPoint,
                    armor.Thickness,
                    -0.0f,
                    -0.0f,
                    armor.Thickness,
                    penetrated,
                    false,
                    projectile.Penetration
                );
        }

        // initiate the jet only of the projectile doesn't ricochet or it has initiated the jet
        if (entryAngle < projectile.RicochetAngle || projectile.Initiated == true)
        {
            // HEAT is tested at the raw entry angle, with no normalization; a penetrated plate
            // starts the jet, so later hits lose strength with distance.
            float residualPenetration;
            bool penetrated = armor.TryPenetrate(entryAngle, projectile.Penetration, out residualPenetration);
            float consumedPenetration = projectile.Penetration - residualPenetration;
            projectile.Penetration = residualPenetration;
            if (penetrated)
                projectile.Initiated = true;
            return new Impact(
                    armor.Tag,
                    projectile.HitPoint,
                    armor.Thickness,
                    entryAngle,
                    entryAngle,
                    consumedPenetration,
                    penetrated,
                    false,
                    projectile.Penetration
                );
        }

        // if the projectile has not initiated the jet and it ricocheted
        projectile.Direction = Vector3.Reflect(projectile.Direction, armor.Normal);
        // A HEAT ricochet costs no penetration, unlike the AP and HE rules.
        return new Impact(
                armor.Tag,
                projectile.HitPoint,
                armor.Thickness,
                entryAngle,
                entryAngle,
                0.0f,
                false,
                true,
                projectile.Penetration
            );
    }

    public static Impact CollideAP_APCR(ref Projectile projectile, ref Armor armor, Vector3 hitPoint)
    {
        // projecile information
        float entryAngle = ArmorCalculator.CalcEntryAngle(ref armor.Normal, ref projectile.Direction);
        projectile.HitPoint = hitPoint;

        // AP and APCR shells do not initiate jet.
        if (armor.IsOuterModule)
        {
            // Outer modules cost their flat thickness with no angle or ricochet test.
            bool penetrated = (projectile.Penetration - armor.Thickness > 0.0f);
            projectile.Penetration -= armor.Thickness;
            return new Impact(
                    armor.Tag,
                    projectile.HitPoint,
                    armor.Thickness,
                    -0.0f,
                    -0.0f,
                    armor.Thickness,
                    penetrated,
                    false,
                    projectile.Penetration
                );
        }

        // Same overmatch and ricochet-angle rule as CollideHE_HESH.
        if (projectile.Caliber >= 3.0f * armor.Thickness || entryAngle < projectile.RicochetAngle)
        {
            float normEntryAngle = Normalize(entryAngle, armor.Thickness, projectile.Caliber, projectile.Normalization);
            float residualPenetration;
            bool penetrated = armor.TryPenetrate(normEntryAngle, projectile.Penetration, out residualPenetration);
            float consumedPenetration = projectile.Penetration - residualPenetration;
            projectile.Penetration = residualPenetration;
            return new Impact
            (
                armor.Tag,
                projectile.HitPoint,
                armor.Thickness,
                entryAngle,
                normEntryAngle,
                consumedPenetration,
                penetrated,
                false,
                projectile.Penetration
            );
        }

        // A ricochet drops 25% of the penetration and reflects the direction; GenImpacts_AP_APCR
        // then recasts from this point along the new direction.
        float penetrationLost = 0.25f * projectile.Penetration;
        projectile.Penetration -= penetrationLost;
        projectile.Direction = Vector3.Reflect(projectile.Direction, armor.Normal);
        return new Impact
        (
            armor.Tag,
            projectile.HitPoint,
            armor.Thickness,
            entryAngle,
            entryAngle,
            penetrationLost,
            false,
            true,
            projectile.Penetration
        );
    }

    /// <summary>
    /// Invoked at <see cref="Settings"/> changed to sync Settings' data with <c>curProjectile</c>.
    /// </summary>
    private static void OnSettingsChanged()
    {
        // Ricochet angle and normalization come from the shell data for the selected type;
        // Penetration is left alone here because GetImpacts reads Settings.penetration again on
        // each call.
        ShellData data = Shell.GetByType(Settings.shellType);
        curProjectile.Type = Settings.shellType;
        curProjectile.Caliber = Settings.caliber;
        curProjectile.RicochetAngle = data.RicochetAngle;
        curProjectile.Normalization = data.Normalization;
    }
}

/*
 * Small Unity helpers: a one-step damped spring integrator over plain floats, a lookup of an
 * object's world bounds from its renderer or collider, a serializable settings class that advances
 * spring objects by one of three modes, and conversions between Color and Vector4. Springs reads
 * Time.deltaTime, so its UpdateSpring overloads are meant to be called once per frame, each time
 * with the same spring variable so the state it carries persists between frames.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Seldario.Utils
{
    public class GameObjectUtils
    {
        /// <summary>
        /// Advances x and v by one step h using implicit Euler, solving the two-equation linear
        /// system for the new position and velocity together, which stays stable even for large h.
        /// Example: x=0, v=0, xt=1, zeta=1, omega=10, h=0.1 gives f=3 and hhoo=1, so x=1/4=0.25 and
        /// v=10/4=2.5. Both refs are overwritten, and the new x is also returned.
        /// </summary>
        public float Spring(ref float x, ref float v, float xt, float zeta, float omega, float h)
        {
            float f = 1.0f + 2.0f * h * zeta * omega;
            float oo = omega * omega;
            float hoo = h * oo;
            float hhoo = h * hoo;
            // f plus h²ω² is the determinant of that system; it is at least 1 whenever zeta, omega
            // and h are not negative.
            float detInv = 1f / (f + hhoo);
            float detX = f * x + h * v + hhoo * xt;
            float detV = v + hoo * (xt - x);

            x = detX * detInv;
            v = detV * detInv;

            return x;
        }

        /// <summary>
        /// Prefers the bounds of a Renderer on the object itself, falling back to the first
        /// Collider found on it or its children; with neither, it returns a default Bounds with
        /// zero center and zero size.
        /// </summary>
        public static Bounds GetObject3DRect(GameObject obj)
        {
            RectTransform rect = obj.GetComponent<RectTransform>();
            Renderer ren = obj.GetComponent<Renderer>();
            Collider col = obj.GetComponentInChildren<Collider>();

            Bounds bounds3D = new Bounds();

            if (ren != null)
                bounds3D = ren.bounds;
            else if (col != null)
                bounds3D = col.bounds;

            return bounds3D;
        }
    }

    /// <summary>
    /// Serializable, with Range attributes, so these settings can be edited in the Unity inspector.
    /// </summary>
    [Serializable]
    public class Springs
    {
        public enum ParameterMode
        {
            Exponential,
            OscillationByHalfLife,
            OscillationByDampingRatio,
        }

        [Range(0, 5)]
        public float halfLife = 0.1f;
        [Range(0, 100)]
        public float frequency = 8.0f; // Frequency.
        [Range(0, 100)]
        public float angularFrequency = 8.0f; // Angular frequency.
        [Range(0, 1)]
        public float ratio = 1.0f; // Damping ratio (0 to 1 suffers oscillation).

        /// <summary>
        /// Chooses which Track method every UpdateSpring overload calls, and so which fields above
        /// apply: halfLife alone, frequency with halfLife, or angularFrequency with ratio.
        /// </summary>
        public ParameterMode type;

        /// <summary>
        /// The spring is passed by ref so the changes the Track call makes land in the caller's
        /// variable; the Vector2, Vector3, Vector4 and Quaternion overloads below follow the same
        /// dispatch.
        /// </summary>
        public float UpdateSpring(ref FloatSpring spring, float target)
        {
            // Starting from target means a type value outside the enum returns the target
            // unchanged and leaves the spring untouched.
            float lerpValue = target;
            switch (type)
            {
                case ParameterMode.Exponential: lerpValue = spring.TrackExponential(target, halfLife, Time.deltaTime); break;
                case ParameterMode.OscillationByHalfLife: lerpValue = spring.TrackHalfLife(target, frequency, halfLife, Time.deltaTime); break;
                case ParameterMode.OscillationByDampingRatio: lerpValue = spring.TrackDampingRatio(target, angularFrequency, ratio, Time.deltaTime); break;
            }
            return lerpValue;
        }

        public Vector2 UpdateSpring(ref Vector2Spring spring, Vector2 target)
        {
            Vector2 lerpValueVec2 = target;
            switch (type)
            {
                case ParameterMode.Exponential: lerpValueVec2 = spring.TrackExponential(target, halfLife, Time.deltaTime); break;
                case ParameterMode.OscillationByHalfLife: lerpValueVec2 = spring.TrackHalfLife(target, frequency, halfLife, Time.deltaTime); break;
                case ParameterMode.OscillationByDampingRatio: lerpValueVec2 = spring.TrackDampingRatio(target, angularFrequency, ratio, Time.deltaTime); break;
            }
            return lerpValueVec2;
        }

        public Vector3 UpdateSpring(ref Vector3Spring spring, Vector3 target)
        {
            Vector3 lerpValueVec3 = target;
            switch (type)
            {
                case ParameterMode.Exponential: lerpValueVec3 = spring.TrackExponential(target, halfLife, Time.deltaTime); break;
                case ParameterMode.OscillationByHalfLife: lerpValueVec3 = spring.TrackHalfLife(target, frequency, halfLife, Time.deltaTime); break;
                case ParameterMode.OscillationByDampingRatio: lerpValueVec3 = spring.TrackDampingRatio(target, angularFrequency, ratio, Time.deltaTime); break;
            }
            return lerpValueVec3;
        }

        public Vector4 UpdateSpring(ref Vector4Spring spring, Vector4 target)
        {
            Vector4 lerpValueVec4 = target;
            switch (type)
            {
                case ParameterMode.Exponential: lerpValueVec4 = spring.TrackExponential(target, halfLife, Time.deltaTime); break;
                case ParameterMode.OscillationByHalfLife: lerpValueVec4 = spring.TrackHalfLife(target, frequency, halfLife, Time.deltaTime); break;
                case ParameterMode.OscillationByDampingRatio: lerpValueVec4 = spring.TrackDampingRatio(target, angularFrequency, ratio, Time.deltaTime); break;
            }
            return lerpValueVec4;
        }

        public Quaternion UpdateSpring(ref QuaternionSpring spring, Quaternion target)
        {
            Quaternion lerpValueQuat = target;
            switch (type)
            {
                case ParameterMode.Exponential: lerpValueQuat = spring.TrackExponential(target, halfLife, Time.deltaTime); break;
                case ParameterMode.OscillationByHalfLife: lerpValueQuat = spring.TrackHalfLife(target, frequency, halfLife, Time.deltaTime); break;
                case ParameterMode.OscillationByDampingRatio: lerpValueQuat = spring.TrackDampingRatio(target, angularFrequency, ratio, Time.deltaTime); break;
            }
            return lerpValueQuat;
        }
    }

    public static class ColorExt
    {
        /// <summary>
        /// Maps x, y, z, w to r, g, b, a in that order; ToVector4 keeps the same order, so a round
        /// trip returns the original components.
        /// </summary>
        public static Color ToColor(this Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }
        public static Vector4 ToVector4(this Color v) { return new Vector4(v.r, v.g, v.b, v.a); }
    }
}

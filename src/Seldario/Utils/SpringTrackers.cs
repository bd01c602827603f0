/*
 * Smooths a value toward a moving target one time step at a time, keeping its state between calls.
 * FloatSpring holds the only state, Value and Velocity, and every wider type sends each component
 * through it. Vector4Spring steps four independent FloatSprings. Vector2Spring and Vector3Spring
 * go through Unity's Vector4 conversions, so their missing components track 0 and are dropped.
 * QuaternionSpring steps the four components as a vector and rescales the result to unit length.
 * All of these are structs whose methods rewrite their own fields, so the spring must be stepped
 * through its stored field or variable; stepping a copy leaves the stored state unchanged.
 */
using System;
using UnityEngine;

namespace Seldario.Utils
{
    /// <summary>
    /// A value and its velocity that track a target. TrackExponential halves the gap every
    /// halfLife. TrackDampingRatio is a damped spring stepped as GameObjectUtils.Spring does.
    /// TrackHalfLife is the same spring with the damping ratio that makes its oscillation decay by
    /// half every halfLife at the given frequency (Hz).
    /// </summary>
    [Serializable]
    public struct FloatSpring
    {
        public float Value;
        public float Velocity;

        public float TrackExponential(float target, float halfLife, float dt)
        {
            // Velocity is not changed here. For example, Value 10, target 0, halfLife 1 and dt 0.5
            // give 10 × 0.5^0.5 ≈ 7.07. With halfLife 0 and dt above 0, the exponent is infinite
            // and Value snaps straight to target.
            Value = target + (Value - target) * (float)Math.Pow(0.5, dt / halfLife);
            return Value;
        }

        public float TrackHalfLife(float target, float frequency, float halfLife, float dt)
        {
            float angularFrequency = frequency * 2f * (float)Math.PI;
            // A damped spring's envelope shrinks as e^(-ζωt), so it halves when ζωt = ln 2. For
            // example, 1 Hz and a halfLife of 0.5 give ω ≈ 6.283 and ζ ≈ 0.693 / 3.142 ≈ 0.221.
            float dampingRatio = (float)Math.Log(2) / (angularFrequency * halfLife);
            return TrackDampingRatio(target, angularFrequency, dampingRatio, dt);
        }

        public float TrackDampingRatio(float target, float angularFrequency, float dampingRatio, float dt)
        {
            // Value and Velocity are passed by ref, so the stepper's writes land in this struct's
            // own fields.
            return new GameObjectUtils().Spring(ref Value, ref Velocity, target, dampingRatio, angularFrequency, dt);
        }
    }

    /// <summary>
    /// Four FloatSprings, one per component.
    /// </summary>
    [Serializable]
    public struct Vector4Spring
    {
        public FloatSpring X, Y, Z, W;

        public Vector4 TrackExponential(Vector4 target, float halfLife, float dt)
        {
            return new Vector4(X.TrackExponential(target.x, halfLife, dt), Y.TrackExponential(target.y, halfLife, dt),
                Z.TrackExponential(target.z, halfLife, dt), W.TrackExponential(target.w, halfLife, dt));
        }

        public Vector4 TrackHalfLife(Vector4 target, float frequency, float halfLife, float dt)
        {
            return new Vector4(X.TrackHalfLife(target.x, frequency, halfLife, dt), Y.TrackHalfLife(target.y, frequency, halfLife, dt),
                Z.TrackHalfLife(target.z, frequency, halfLife, dt), W.TrackHalfLife(target.w, frequency, halfLife, dt));
        }

        public Vector4 TrackDampingRatio(Vector4 target, float angularFrequency, float dampingRatio, float dt)
        {
            return new Vector4(X.TrackDampingRatio(target.x, angularFrequency, dampingRatio, dt), Y.TrackDampingRatio(target.y, angularFrequency, dampingRatio, dt),
                Z.TrackDampingRatio(target.z, angularFrequency, dampingRatio, dt), W.TrackDampingRatio(target.w, angularFrequency, dampingRatio, dt));
        }
    }

    [Serializable]
    public struct Vector2Spring
    {
        public Vector4Spring Spring;

        public Vector2 TrackExponential(Vector2 target, float halfLife, float dt) { return Spring.TrackExponential(target, halfLife, dt); }
        public Vector2 TrackHalfLife(Vector2 target, float frequency, float halfLife, float dt) { return Spring.TrackHalfLife(target, frequency, halfLife, dt); }
        public Vector2 TrackDampingRatio(Vector2 target, float angularFrequency, float dampingRatio, float dt) { return Spring.TrackDampingRatio(target, angularFrequency, dampingRatio, dt); }
    }

    [Serializable]
    public struct Vector3Spring
    {
        public Vector4Spring Spring;

        public Vector3 TrackExponential(Vector3 target, float halfLife, float dt) { return Spring.TrackExponential(target, halfLife, dt); }
        public Vector3 TrackHalfLife(Vector3 target, float frequency, float halfLife, float dt) { return Spring.TrackHalfLife(target, frequency, halfLife, dt); }
        public Vector3 TrackDampingRatio(Vector3 target, float angularFrequency, float dampingRatio, float dt) { return Spring.TrackDampingRatio(target, angularFrequency, dampingRatio, dt); }
    }

    /// <summary>
    /// Tracks the four components, then normalises the result.
    /// </summary>
    [Serializable]
    public struct QuaternionSpring
    {
        public Vector4Spring Spring;

        public Quaternion TrackExponential(Quaternion target, float halfLife, float dt) { return Normalize(Spring.TrackExponential(ToVector4(target), halfLife, dt)); }
        public Quaternion TrackHalfLife(Quaternion target, float frequency, float halfLife, float dt) { return Normalize(Spring.TrackHalfLife(ToVector4(target), frequency, halfLife, dt)); }
        public Quaternion TrackDampingRatio(Quaternion target, float angularFrequency, float dampingRatio, float dt) { return Normalize(Spring.TrackDampingRatio(ToVector4(target), angularFrequency, dampingRatio, dt)); }

        private static Vector4 ToVector4(Quaternion q) { return new Vector4(q.x, q.y, q.z, q.w); }

        private static Quaternion Normalize(Vector4 v)
        {
            // If all four components are 0, m is 0 and every division gives NaN.
            float m = v.magnitude;
            return new Quaternion(v.x / m, v.y / m, v.z / m, v.w / m);
        }
    }
}

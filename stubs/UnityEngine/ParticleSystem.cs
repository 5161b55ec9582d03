// Stand-in for Unity's ParticleSystem: play state and the module values the scripts set; nothing is simulated.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Play state is a flag plus a start time, and isPlaying derives from them against Time.timeD.
    /// Play, Stop and IsAlive act on this system alone or on every ParticleSystem in its children.
    /// The module structs write straight through to the owning system's fields.
    /// </summary>
    public enum ParticleSystemCurveMode { Constant, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient }

    public class ParticleSystem : Component
    {
        bool playing;
        double startTime;
        float duration = 5f;
        bool loop, playOnAwake = true;
        MinMaxGradient startColor = Color.white;
        MinMaxCurve startLifetime = 5f;
        Vector3 shapeScale = Vector3.one;
        MinMaxCurve velX = 0f, velY = 0f;

        // Not looping (unlike Unity's default) so that one-shot effects end by themselves.
        public bool isPlaying { get { return playing && (loop || Time.timeD - startTime < duration); } }

        ParticleSystem[] Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
                if (!ps.isPlaying)
                {
                    ps.playing = true;
                    ps.startTime = Time.timeD;
                }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            foreach (var ps in Family(withChildren)) ps.playing = false;
        }

        // Alive while playing: until Stop, or until main.duration has run out when not looping.
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
                if (ps.isPlaying) return true;
            return false;
        }

        internal override void EngineActivated() { if (playOnAwake && !isPlaying) { playing = true; startTime = Time.timeD; } }
        internal override void EngineDeactivated() { playing = false; }

        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(this); } }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get { return ps.startColor; } set { ps.startColor = value; } }
            public MinMaxCurve startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value; } }
            /// <summary>
            /// Reads and writes only constant, so in TwoConstants mode the min and max stay as they
            /// are, whereas Unity scales the whole curve by this multiplier.
            /// </summary>
            public float startLifetimeMultiplier
            {
                get { return ps.startLifetime.constant; }
                set { var c = ps.startLifetime; c.constant = value; ps.startLifetime = c; }
            }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public Vector3 scale { get { return ps.shapeScale; } set { ps.shapeScale = value; } }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve x { get { return ps.velX; } set { ps.velX = value; } }
            public MinMaxCurve y { get { return ps.velY; } set { ps.velY = value; } }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }

            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; this.constant = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get; set; }
            public Gradient gradient { get; set; }

            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; this.color = color; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; this.gradient = gradient; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }
    }
}

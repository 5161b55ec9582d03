// Stand-in for Unity's ParticleSystem: play state and the module values the scripts set; nothing is simulated.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

    public class ParticleSystem : Component
    {
        bool playing, paused;
        double startTime;
        float duration = 5f, simulationSpeed = 1f;
        bool loop, playOnAwake = true;
        int maxParticles = 1000;
        MinMaxGradient startColor = Color.white;
        MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation = 0f, gravityModifier = 0f;
        bool emissionOn = true;
        MinMaxCurve rateOverTime = 10f;
        Vector3 shapeScale = Vector3.one;
        float shapeRadius = 1f;
        bool velocityOn;
        MinMaxCurve velX = 0f, velY = 0f, velZ = 0f;

        float Elapsed { get { return (float)(Time.timeD - startTime) * simulationSpeed; } }

        public bool isPlaying { get { return playing && !paused && (loop || Elapsed < duration); } }
        public bool isPaused { get { return paused; } }
        public bool isStopped { get { return !isPlaying && !paused; } }
        public bool isEmitting { get { return isPlaying; } }
        public int particleCount { get { return 0; } }
        public float time { get { return playing ? (loop ? Elapsed % duration : Math.Min(Elapsed, duration)) : 0f; } }

        ParticleSystem[] Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                if (ps.paused) { ps.paused = false; continue; }
                if (ps.isPlaying) continue;
                ps.playing = true;
                ps.startTime = Time.timeD;
            }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var ps in Family(withChildren)) { ps.playing = false; ps.paused = false; }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var ps in Family(withChildren)) if (ps.playing) ps.paused = true; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public void Simulate(float t) { }

        // Alive while playing: until Stop, or until main.duration has run out when not looping.
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
                if (ps.isPlaying) return true;
            return false;
        }

        internal override void EngineActivated() { if (playOnAwake && !playing) { playing = true; paused = false; startTime = Time.timeD; } }
        internal override void EngineDeactivated() { playing = false; paused = false; }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(this); } }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public bool loop { get { return ps.loop; } set { ps.loop = value; } }
            public bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
            public float simulationSpeed { get { return ps.simulationSpeed; } set { ps.simulationSpeed = value; } }
            public int maxParticles { get { return ps.maxParticles; } set { ps.maxParticles = value; } }
            public MinMaxGradient startColor { get { return ps.startColor; } set { ps.startColor = value; } }
            public MinMaxCurve startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value; } }
            public float startLifetimeMultiplier
            {
                get { return ps.startLifetime.constant; }
                set { var c = ps.startLifetime; c.constant = value; ps.startLifetime = c; }
            }
            public MinMaxCurve startSpeed { get { return ps.startSpeed; } set { ps.startSpeed = value; } }
            public MinMaxCurve startSize { get { return ps.startSize; } set { ps.startSize = value; } }
            public MinMaxCurve startRotation { get { return ps.startRotation; } set { ps.startRotation = value; } }
            public MinMaxCurve gravityModifier { get { return ps.gravityModifier; } set { ps.gravityModifier = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.emissionOn; } set { ps.emissionOn = value; } }
            public MinMaxCurve rateOverTime { get { return ps.rateOverTime; } set { ps.rateOverTime = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public Vector3 scale { get { return ps.shapeScale; } set { ps.shapeScale = value; } }
            public float radius { get { return ps.shapeRadius; } set { ps.shapeRadius = value; } }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.velocityOn; } set { ps.velocityOn = value; } }
            public MinMaxCurve x { get { return ps.velX; } set { ps.velX = value; } }
            public MinMaxCurve y { get { return ps.velY; } set { ps.velY = value; } }
            public MinMaxCurve z { get { return ps.velZ; } set { ps.velZ = value; } }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }

            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; this.constant = constant; curveMultiplier = 1f; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveMultiplier = 1f; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get; set; }
            public Gradient gradientMin { get; set; }
            public Gradient gradientMax { get; set; }

            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; this.color = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; this.gradient = gradient; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }
    }
}

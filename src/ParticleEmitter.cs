/*
 * Simulates sprite particles inside a container that updates itself each frame with
 * MmmFingersMain.time. Update first emits: emitCounter gathers time and spends 1/emissionRate
 * seconds per particle while fewer than maxParticles are alive, for duration seconds of
 * elapsedTime. AddParticle rolls each particle's values from the public settings, each varied
 * within plus or minus its variance, creates the particle's sprite and draws it once at t = 0.
 * Then each live particle loses frame time from timeToLive. UpdateParticle sets its position,
 * size, color and rotation from its life progress t, and the particle is removed once its time
 * runs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ParticleTypes
{
    // Particles move along their direction, eased by moveEaseMethod over their life.
    Linear,
    // Particles move under gravity and radial and tangential acceleration.
    Gravity
}

public enum EmitterSpawnTypes
{
    Point
}

public enum RotationTypes
{
    StartEnd,
    PerSecond
}

public enum ColorTypes
{
    RGB,
    HSL
}

/// <summary>
/// Emits sprite particles from the fields below (see the presets in Effects). It emits for duration
/// seconds (-1: for ever) at emissionRate particles a second, with at most maxParticles alive.
/// Each value has a variance: the particle takes value +/- variance at random.
/// </summary>
public class ParticleEmitter : FContainer
{
    private class Particle
    {
        public FSprite sprite;
        /// <summary>
        /// start is the spawn point: Linear particles are placed from it each frame, and Gravity
        /// particles take their radial direction from it.
        /// </summary>
        public Vector2 start;
        public Vector2 position;
        public Vector2 velocity;
        public float radialAccel;
        public float tangentialAccel;
        /// <summary>
        /// life is the full lifespan and timeToLive counts down from it, so progress is t = 1 -
        /// timeToLive / life.
        /// </summary>
        public float life;
        public float timeToLive;
        public float startSize;
        public float finishSize;
        public Color startColor;
        public Color finishColor;
        /// <summary>
        /// Only HSL colour uses these: hue stays in 0..1 and advances by hueSpeed a second,
        /// wrapping around.
        /// </summary>
        public float hue;
        public float hueSpeed;
        public float saturation;
        public float lumination;
        public float rotationStart;
        public float rotationEnd;
        public float rotatePerSecond;
    }

    private string _elementName;
    private List<Particle> _particles = new List<Particle>();

    public ParticleTypes emitterType;
    public EmitterSpawnTypes spawnType;
    public RotationTypes rotationType;
    public ColorTypes colorTypes;

    public float particleLifespan, particleLifespanVariance;
    public float duration;
    public int maxParticles;
    public float angle, angleVariance;
    public Vector2 gravity;
    public Vector2 sourcePosition, sourcePositionVariance;
    public float speed, speedVariance;
    public float startParticleSize, startParticleSizeVariance;
    public float finishParticleSize, finishParticleSizeVariance;
    public Color startColor, startColorVariance;
    public Color finishColor, finishColorVariance;
    public bool fadeParticlesIn;
    public float hslProgress, hslProgressVariance;
    public float hslSpeed, hslSpeedVariance;
    public float saturation, saturationVariance;
    public float lumination, luminationVariance;
    public float maxRadius, maxRadiusVariance, minRadius;
    public float rotatePerSecond, rotatePerSecondVariance;
    public float rotationStart, rotationStartVariance;
    public float rotationEnd, rotationEndVariance;
    public float radialAcceleration, radialAccelVariance;
    public float tangentialAcceleration, tangentialAccelVariance;

    /// <summary>
    /// Each ease maps life progress to the share of the change applied, and all start linear.
    /// </summary>
    public Func<float, float> moveEaseMethod = EaseMethods.easeMethodLinear;
    public Func<float, float> particleSizeEaseMethod = EaseMethods.easeMethodLinear;
    public Func<float, float> colorEaseMethod = EaseMethods.easeMethodLinear;
    public Func<float, float> rotationEaseMethod = EaseMethods.easeMethodLinear;

    public float emissionRate;
    /// <summary>
    /// These carry over between frames. Setting elapsedTime back below duration lets a finished
    /// emitter emit again. particleCount tracks the length of _particles.
    /// </summary>
    public float emitCounter;
    public float elapsedTime;
    public int particleCount;

    public ParticleEmitter(string elementName)
    {
        _elementName = elementName;
        ListenForUpdate(Update);
    }

    private static float Vary(float value, float variance)
    {
        // The result spreads evenly from value - variance to value + variance: Vary(10, 2) gives a
        // number from 8 to 12.
        return value + variance * NMRandom.Range(-1f, 1f);
    }

    private static Color Vary(Color color, Color variance)
    {
        // Each channel, alpha included, is varied on its own and then clamped to 0..1.
        return new Color(Mathf.Clamp01(Vary(color.r, variance.r)), Mathf.Clamp01(Vary(color.g, variance.g)),
                         Mathf.Clamp01(Vary(color.b, variance.b)), Mathf.Clamp01(Vary(color.a, variance.a)));
    }

    private static Color ColorFromHSL(float hue, float saturation, float lumination)
    {
        // The channel offsets 0, 8 and 4 give red, green and blue. Example: hue 0, saturation 1
        // and lumination 0.5 give a = 0.5. Red (k 0) is then 0.5 + 0.5 = 1, and green (k 8) and
        // blue (k 4) are 0, so the result is pure red.
        float a = saturation * Mathf.Min(lumination, 1f - lumination);
        Func<float, float> channel = n =>
        {
            // C#'s % keeps the sign of its left side, so hue has to be non-negative;
            // UpdateParticle wraps it into 0..1 before calling.
            float k = (n + hue * 12f) % 12f;
            return lumination - a * Mathf.Max(-1f, Mathf.Min(Mathf.Min(k - 3f, 9f - k), 1f));
        };
        return new Color(channel(0f), channel(8f), channel(4f));
    }

    private void AddParticle()
    {
        Particle p = new Particle();
        // The 0.01 s floor keeps t = 1 - timeToLive / life from dividing by zero or flipping sign.
        p.life = p.timeToLive = Mathf.Max(0.01f, Vary(particleLifespan, particleLifespanVariance));
        p.start = p.position = new Vector2(Vary(sourcePosition.x, sourcePositionVariance.x), Vary(sourcePosition.y, sourcePositionVariance.y));
        // The angle is in degrees, with 0 pointing along +x and 90 along +y; speed scales the unit
        // direction.
        float radians = Vary(angle, angleVariance) * Mathf.PI / 180f;
        p.velocity = new Vector2(Mathf.Cos(radians), Mathf.Sin(radians)) * Vary(speed, speedVariance);
        p.radialAccel = Vary(radialAcceleration, radialAccelVariance);
        p.tangentialAccel = Vary(tangentialAcceleration, tangentialAccelVariance);
        // Sizes are sprite scales, clamped so they never go negative.
        p.startSize = Mathf.Max(0f, Vary(startParticleSize, startParticleSizeVariance));
        p.finishSize = Mathf.Max(0f, Vary(finishParticleSize, finishParticleSizeVariance));
        p.startColor = Vary(startColor, startColorVariance);
        p.finishColor = Vary(finishColor, finishColorVariance);
        p.hue = Vary(hslProgress, hslProgressVariance);
        p.hueSpeed = Vary(hslSpeed, hslSpeedVariance);
        p.saturation = Mathf.Clamp01(Vary(saturation, saturationVariance));
        p.lumination = Mathf.Clamp01(Vary(lumination, luminationVariance));
        p.rotationStart = Vary(rotationStart, rotationStartVariance);
        p.rotationEnd = Vary(rotationEnd, rotationEndVariance);
        p.rotatePerSecond = Vary(rotatePerSecond, rotatePerSecondVariance);

        p.sprite = new FSprite(_elementName);
        p.sprite.rotation = p.rotationStart;
        AddChild(p.sprite);
        _particles.Add(p);
        particleCount++;
        // Drawing the particle at once with zero time puts the new sprite in its start state
        // before it is first seen.
        UpdateParticle(p, 0f);
    }

    private void UpdateParticle(Particle p, float time)
    {
        float t = 1f - p.timeToLive / p.life;

        if (emitterType == ParticleTypes.Gravity)
        {
            Vector2 radial = p.position - p.start;
            float distance = Mathf.Sqrt(radial.x * radial.x + radial.y * radial.y);
            // At the spawn point the direction is undefined, so the radial and tangential pushes
            // stay zero until velocity or gravity moves the particle away.
            radial = distance > 0f ? radial * (1f / distance) : new Vector2(0f, 0f);
            // The tangent is the radial direction turned 90 degrees counter-clockwise.
            Vector2 tangential = new Vector2(-radial.y, radial.x);
            // Velocity is updated first and position then uses the new velocity.
            p.velocity = p.velocity + (radial * p.radialAccel + tangential * p.tangentialAccel + gravity) * time;
            p.position = p.position + p.velocity * time;
        }
        else
        {
            // Linear mode ignores the frame time: with a linear ease the particle covers speed *
            // life in all, so 50 points a second over 2 s travels 100 points.
            p.position = p.start + p.velocity * (p.life * moveEaseMethod(t));
        }
        p.sprite.x = p.position.x;
        p.sprite.y = p.position.y;

        p.sprite.scale = NMMath.Lerp_ease(p.startSize, p.finishSize, t, particleSizeEaseMethod);

        Color color;
        if (colorTypes == ColorTypes.HSL)
        {
            p.hue = ((p.hue + p.hueSpeed * time) % 1f + 1f) % 1f;
            color = ColorFromHSL(p.hue, p.saturation, p.lumination);
            // In HSL mode alpha falls from 1 to 0 along colorEaseMethod, and the start and finish
            // colors are not used.
            color.a = 1f - colorEaseMethod(t);
        }
        else
        {
            color = Color.Lerp(p.startColor, p.finishColor, colorEaseMethod(t));
        }
        p.sprite.color = color;
        // fadeParticlesIn ramps alpha up over the first tenth of life, so at t = 0.05 alpha is
        // halved.
        p.sprite.alpha = color.a * (fadeParticlesIn ? Mathf.Clamp01(t * 10f) : 1f);

        // PerSecond adds to the current rotation each frame, while StartEnd sets it afresh from
        // eased t.
        if (rotationType == RotationTypes.PerSecond)
            p.sprite.rotation += p.rotatePerSecond * time;
        else
            p.sprite.rotation = NMMath.Lerp_ease(p.rotationStart, p.rotationEnd, t, rotationEaseMethod);
    }

    public void Update()
    {
        float time = MmmFingersMain.time;

        // A duration of -1 emits for ever. Otherwise emission stops once elapsedTime reaches
        // duration, but live particles keep updating.
        if (emissionRate > 0 && (duration == -1 || elapsedTime < duration))
        {
            // Example: emissionRate 30 gives rate 1/30 s, so at 1/60 s frames about every second
            // frame emits one particle. While maxParticles is reached the counter keeps growing,
            // so a burst follows as particles die.
            float rate = 1f / emissionRate;
            emitCounter += time;
            while (particleCount < maxParticles && emitCounter > rate)
            {
                AddParticle();
                emitCounter -= rate;
            }
            elapsedTime += time;
        }

        // Looping over a copy lets dead particles leave _particles during the loop.
        foreach (Particle p in _particles.ToArray())
        {
            p.timeToLive -= time;
            // A particle is drawn only while timeToLive stays above 0; in the frame it runs out,
            // it is removed without a last draw.
            if (p.timeToLive > 0)
            {
                UpdateParticle(p, time);
            }
            else
            {
                p.sprite.RemoveFromContainer();
                _particles.Remove(p);
                particleCount--;
            }
        }
    }
}

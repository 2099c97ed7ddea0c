/*
 * Builds styled UI pieces and configures particle emitters for medal and line effects. The create
 * methods return new labels and buttons in the shared header and button colours, and the
 * ScaleToFitWidth overloads shrink a label, sprite or spacer to a width limit. Each InitEmitter
 * method overwrites the emitter's parameters for one effect at a given position, derives the
 * emission rate from particle count, lifespan and duration, and clears the counters so a reused
 * emitter starts again from nothing.
 */
using UnityEngine;

public class Effects {
	
	
	public static FLabelShadow CreateHeader(string text) {
		FLabelShadow label = new FLabelShadow("Font", text);
		label.textColor = Defines.HEADER_TEXT_COLOR;
		label.shadowAlpha = 0.35f;
		return label;
	}
	
	/// <summary>
	/// The label is reset to scale 1 and anchored at its vertical middle, whatever AddLabel set.
	/// </summary>
	public static FButtonScale CreateBigButton(string element, string text) {
		FButtonScale button = new FButtonScale(element, 10);
		button.AddLabel("Font", text, Defines.BUTTON_TEXT_COLOR);
		button.label.scale = 1;
		button.label.anchorY = 0.5f;
		return button;
	}
	
	/// <summary>
	/// Only shrinks: a 300-wide label with a limit of 200 gets scale 0.667, while one already
	/// within the limit keeps its current scale, so this never enlarges anything.
	/// </summary>
	public static void ScaleToFitWidth(FLabel label, float maxWidth) {
		if (label.textRect.width > maxWidth) {
			label.scale = maxWidth / label.textRect.width;
		}
	}
	
	/// <summary>
	/// Same shrink-only rule as the label overload, using the sprite's width.
	/// </summary>
	public static void ScaleToFitWidth(FSprite sprite, float maxWidth) {
		if (sprite.width > maxWidth) {
			sprite.scale = maxWidth / sprite.width;
		}
	}
	
	public static void ScaleToFitWidth(FSpacer spacer, float maxWidth) {
		if (spacer.width > maxWidth) {
			spacer.scale = maxWidth / spacer.width;
		}
	}
	
	#region Emitters
	/// <summary>
	/// Configures a single short burst of up to 25 white particles spreading in all directions from
	/// pos; size sets their speed, so a larger size makes them fly faster.
	/// </summary>
	public static void InitEmitter_Medal_Star_Blast(ParticleEmitter e, Vector2 pos, float size) {
		// A null emitter is ignored, so callers need not check before calling.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.7f;
		e.particleLifespanVariance = 0.3f;
		
		e.duration = 0.01f;
		
		e.maxParticles = 25;
		
		e.angle = 360;
		e.angleVariance = 360;
		
		e.gravity.x = 0;
		e.gravity.y = 0;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size * 0.0f;
		e.sourcePositionVariance.y = size * 0.0f;
		
		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		
		e.speed = size;
		e.speedVariance = size * 0.0f;
		
		e.startParticleSize = 1.25f;
		e.startParticleSizeVariance = 0.5f;
		
		e.finishParticleSize = 0;
		e.finishParticleSizeVariance = 0;
		
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.startColor.a = 1;
		e.startColor.b = 1;
		e.startColor.g = 1;
		e.startColor.r = 1;
		
		e.startColorVariance.a = 0;
		e.startColorVariance.b = 0;
		e.startColorVariance.g = 0;
		e.startColorVariance.r = 0;
		
		e.finishColor.a = 0;
		e.finishColor.b = 0.5f;
		e.finishColor.g = 1;
		e.finishColor.r = 1;
		
		e.finishColorVariance.a = 0;
		e.finishColorVariance.b = 0;
		e.finishColorVariance.g = 0;
		e.finishColorVariance.r = 0;
		
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0;
		e.maxRadiusVariance = 0;
		e.minRadius = 0;
		
		e.rotatePerSecond = 0;
		e.rotatePerSecondVariance = 0;
		
		e.rotationEnd = 90;
		e.rotationEndVariance = 90;
		
		e.rotationStart = 90;
		e.rotationStartVariance = 90;
		
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		
		e.radialAccelVariance = 0;
		e.radialAcceleration = -150;
		
		e.tangentialAccelVariance = 0;
		e.tangentialAcceleration = 0;
		
		
		// With a duration of 0.01 s the second rate wins: 25 / 0.7 ≈ 35.7 against 25 / 0.01 =
		// 2500, and 2500 per second over 0.01 s is exactly 25 particles.
		float emissionOne = e.maxParticles / e.particleLifespan;
		float emissionTwo = e.maxParticles / e.duration;
		e.emissionRate = Mathf.Max(emissionOne, emissionTwo);	
		
		// Clearing the counters restarts the emitter, so an emitter reused for a new effect does
		// not carry over time or particle counts from its last run.
		e.emitCounter = 0;
		
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	/// <summary>
	/// Emits three particles of constant size that stay in place, spin at a per-second rate and
	/// fade out to zero alpha.
	/// </summary>
	public static void InitEmitter_Medal_Halo_Blast(ParticleEmitter e, Vector2 pos, float size) {
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.75f;
		e.particleLifespanVariance = 0.0f;
		
		e.duration = 0.01f;
		
		e.maxParticles = 3;
		
		e.angle = 0;
		e.angleVariance = 0;
		
		e.gravity.x = 0;
		e.gravity.y = 0;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = 0.0f;
		e.sourcePositionVariance.y = 0.0f;
		
		e.moveEaseMethod = EaseMethods.easeMethodFixed;
		
		e.speed = 0;
		e.speedVariance = 0;
		
		e.startParticleSize = size;
		e.startParticleSizeVariance = 0;
		
		e.finishParticleSize = size;
		e.finishParticleSizeVariance = 0;
		
		e.particleSizeEaseMethod = EaseMethods.easeMethodLinear;
		
		e.startColor.a = 1;
		e.startColor.b = 1;
		e.startColor.g = 1;
		e.startColor.r = 1;
		
		e.startColorVariance.a = 0;
		e.startColorVariance.b = 0;
		e.startColorVariance.g = 0;
		e.startColorVariance.r = 0;
		
		e.finishColor.a = 0;
		e.finishColor.b = 0;
		e.finishColor.g = 1;
		e.finishColor.r = 1;
		
		e.finishColorVariance.a = 0;
		e.finishColorVariance.b = 0;
		e.finishColorVariance.g = 0;
		e.finishColorVariance.r = 0;
		
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		
		e.maxRadius = 0;
		e.maxRadiusVariance = 0;
		e.minRadius = 0;
		
		e.rotatePerSecond = 5000;
		e.rotatePerSecondVariance = 2500;
		
		e.rotationEnd = 360;
		e.rotationEndVariance = 360;
		
		e.rotationStart = 360;
		e.rotationStartVariance = 360;
		
		e.rotationEaseMethod = EaseMethods.easeMethodFixed;
		e.rotationType = RotationTypes.PerSecond;
		
		e.radialAccelVariance = 0;
		e.radialAcceleration = 0;
		
		e.tangentialAccelVariance = 0;
		e.tangentialAcceleration = 0;
		
		
		// Rates are 3 / 0.75 = 4 and 3 / 0.01 = 300, so the burst rate 300 is used.
		float emissionOne = e.maxParticles / e.particleLifespan;
		float emissionTwo = e.maxParticles / e.duration;
		e.emissionRate = Mathf.Max(emissionOne, emissionTwo);	
		
		e.emitCounter = 0;
		
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	/// <summary>
	/// Uses gravity-type motion with a pull of -500 on y, spreading particles around angle 90 and
	/// colouring them by HSL rather than the RGBA start and finish colours the other initialisers
	/// set.
	/// </summary>
	public static void InitEmitter_Line_Star_Blast(ParticleEmitter e, Vector2 pos, float size) {
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Gravity;
		
		e.particleLifespan = 1.25f;
		e.particleLifespanVariance = 0.25f;
		
		e.duration = 0.05f;
		
		// High quality gets 75 particles and any other level 25; the emission rate below follows
		// this count.
		e.maxParticles = Settings.instance.qualityLevel == QualityLevel.High ? 75 : 25;
		
		e.angle = 90;
		e.angleVariance = 90;
		
		e.gravity.x = 0;
		e.gravity.y = -500;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		// The horizontal spawn spread equals the current screen width, so it does not scale with
		// size.
		e.sourcePositionVariance.x = Futile.screen.width;
		e.sourcePositionVariance.y = 0;
		
		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		
		e.speed = 200;
		e.speedVariance = 100;
		
		e.startParticleSize = 2;
		e.startParticleSizeVariance = 0.1f;
		
		e.finishParticleSize = 0;
		e.finishParticleSizeVariance = 0;
		
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		
		// Each particle's starting hue varies by up to 1 and its hue speed by up to 0.5 around
		// 0.5, at fixed saturation 0.8 and lightness 0.7.
		e.colorTypes = ColorTypes.HSL;
		e.hslProgress = 0.0f;
		e.hslProgressVariance = 1.0f;
		
		e.hslSpeed = 0.5f;
		e.hslSpeedVariance = 0.5f;
		
		e.saturation = 0.8f;
		e.saturationVariance = 0.0f;
		e.lumination = 0.7f;
		e.luminationVariance = 0.0f;
		
		e.maxRadius = 0;
		e.maxRadiusVariance = 0;
		e.minRadius = 0;
		
		e.rotatePerSecond = 0;
		e.rotatePerSecondVariance = 0;
		
		e.rotationEnd = 90;
		e.rotationEndVariance = 90;
		
		e.rotationStart = 90;
		e.rotationStartVariance = 90;
		
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		
		e.radialAccelVariance = 0;
		e.radialAcceleration = -150;
		
		e.tangentialAccelVariance = 0;
		e.tangentialAcceleration = 0;
		
		
		// At high quality 75 / 1.25 = 60 against 75 / 0.05 = 1500, so the rate is 1500; at 25
		// particles it is 500.
		float emissionOne = e.maxParticles / e.particleLifespan;
		float emissionTwo = e.maxParticles / e.duration;
		e.emissionRate = Mathf.Max(emissionOne, emissionTwo);	
		
		e.emitCounter = 0;
		
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	/// <summary>
	/// Spawns non-moving, spinning white sparkles scattered within 0.6 × size of pos; the caller
	/// sets the particle cap.
	/// </summary>
	public static void InitEmitter_Medal_Sparkle(ParticleEmitter e, Vector2 pos, float size, int maxNrOfParticles) {
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.6f;
		e.particleLifespanVariance = 0.2f;
		
		// The duration is negative, unlike the short bursts of the other initialisers, which
		// changes the emission rate calculation below.
		e.duration = -1;
		
		e.maxParticles = maxNrOfParticles;
		
		e.angle = 360;
		e.angleVariance = 360;
		
		e.gravity.x = 0;
		e.gravity.y = 0;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size * 0.6f;
		e.sourcePositionVariance.y = size * 0.6f;
		
		e.moveEaseMethod = EaseMethods.easeMethodFixed;
		
		e.speed = 0;
		e.speedVariance = 0;
		
		e.startParticleSize = 1.0f;
		e.startParticleSizeVariance = 0.0f;
		
		e.finishParticleSize = 0;
		e.finishParticleSizeVariance = 0;
		
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.startColor.a = 1;
		e.startColor.b = 1;
		e.startColor.g = 1;
		e.startColor.r = 1;
		
		e.startColorVariance.a = 0;
		e.startColorVariance.b = 0;
		e.startColorVariance.g = 0;
		e.startColorVariance.r = 0;
		
		e.finishColor.a = 0;
		e.finishColor.b = 1;
		e.finishColor.g = 1;
		e.finishColor.r = 1;
		
		e.finishColorVariance.a = 0;
		e.finishColorVariance.b = 0;
		e.finishColorVariance.g = 0;
		e.finishColorVariance.r = 0;
		
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0;
		e.maxRadiusVariance = 0;
		e.minRadius = 0;
		
		e.rotatePerSecond = 5000;
		e.rotatePerSecondVariance = 1000;
		
		e.rotationEnd = 90;
		e.rotationEndVariance = 90;
		
		e.rotationStart = 90;
		e.rotationStartVariance = 90;
		
		e.rotationType = RotationTypes.PerSecond;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		
		e.radialAccelVariance = 0;
		e.radialAcceleration = -150;
		
		e.tangentialAccelVariance = 0;
		e.tangentialAcceleration = 0;
		
		
		// Because duration is -1, maxParticles / duration is negative and the lifespan-based rate
		// wins: with 10 particles the rate is 10 / 0.6 ≈ 16.7 per second, and a cap of 0 gives a
		// rate of 0.
		float emissionOne = e.maxParticles / e.particleLifespan;
		float emissionTwo = e.maxParticles / e.duration;
		e.emissionRate = Mathf.Max(emissionOne, emissionTwo);	
		
		e.emitCounter = 0;
		
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	#endregion
}

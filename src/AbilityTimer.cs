/*
 * Tracks a timed ability through active, cooldown and ready phases using Time.time, and reports
 * them through UnityEvents. Start records the active window and puts the cooldown end right after
 * it. Cancel cuts the active window short and starts the cooldown at once. The timer raises
 * nothing by itself, so UpdateState must be polled, for example each frame. It compares the
 * current phase with the stored _state, so the started, ended and ready events fire on a phase
 * change, while the two progress events fire on every call.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class AbilityTimer {
	public class IndicatorUpdate : UnityEvent<float> { }
	public class IndicatorStateUpdate : UnityEvent { }

	private AbilityState _state;
	public Func<int> GetCharges;

	private float _startTime, _stopTime;
	private float _stopCooldown;
	private float _cooldown;

	public readonly IndicatorStateUpdate AbilityStartedEvent = new IndicatorStateUpdate();
	public readonly IndicatorStateUpdate AbilityEndedEvent = new IndicatorStateUpdate();
	public readonly IndicatorUpdate AbilityUpdatedEvent = new IndicatorUpdate();
	public readonly IndicatorUpdate AbilityCooldownUpdatedEvent = new IndicatorUpdate();
	public readonly IndicatorStateUpdate AbilityReady = new IndicatorStateUpdate();

	/// <summary>
	/// Both end times are derived from the start. Example: Start(2, 5) at t=10 gives an active
	/// window of 10..12 and a cooldown of 12..17.
	/// </summary>
	public void Start(float duration, float cooldown) {
		_cooldown = cooldown;
		_startTime = Time.time;
		_stopTime = _startTime + duration;
		_stopCooldown = _stopTime + _cooldown;
	}

	private float GetActive01() {
		return Mathf.Clamp01((Time.time - _startTime) / (_stopTime - _startTime));
	}

	private float GetCooldown01() {
		// Stays 0 during the active window, because the negative numerator is clamped up to 0. The
		// guard triggers only when duration and cooldown are both zero. Example: at t=14 with a
		// cooldown of 12..17, (14-12)/5 = 0.4.
		return Mathf.Clamp01(_stopCooldown == _startTime ? 0f : (Time.time - _stopTime) / (_stopCooldown - _stopTime));
	}

	public bool IsActive() {
		float a = GetActive01();
		// The active fraction reaches 1 exactly at _stopTime, so the ability counts as inactive
		// from that moment on.
		return a >= 0f && a < 1f;
	}

	private bool IsCooldown() {
		float c = GetCooldown01();
		// The bounds are strict: exactly at _stopTime the fraction is 0, and that moment counts as
		// neither active nor cooldown.
		return c > 0f && c < 1f;
	}

	public void Cancel() {
		// Only shortens an active window; calling it during cooldown or while ready changes
		// nothing.
		if (!IsActive()) { return; }
		_stopTime = Time.time;
		_stopCooldown = _stopTime + _cooldown;
	}

	public void UpdateState() {
		if (IsActive()) {
			if (_state != AbilityState.Active) {
				Debug.LogWarning("Boost started");
				_state = AbilityState.Active;
				AbilityStartedEvent.Invoke();
			}
			// Reports the remaining active fraction, which falls from 1 at the start to 0 at the
			// end.
			AbilityUpdatedEvent.Invoke(1f - GetActive01());
		}
		else if (IsCooldown()) {
			if (_state != AbilityState.Cooldown) {
				Debug.LogWarning("Boost ended, on cooldown");
				_state = AbilityState.Cooldown;
				AbilityEndedEvent.Invoke();
			}
			AbilityCooldownUpdatedEvent.Invoke(GetCooldown01());
		}
		else if (_state != AbilityState.Ready && (_state != AbilityState.Active || Time.time >= _stopCooldown)) {
			if (_state == AbilityState.Active) {
				AbilityEndedEvent.Invoke();
			}
			_state = AbilityState.Ready;
			AbilityReady.Invoke();
		}
	}
}

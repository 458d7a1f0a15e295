/*
 * Each Display call takes an amount and a position and returns the effect's GameObject; only the
 * carbon penalty effect has a pause flag and a close call.
 */
using UnityEngine;

/// <summary>
/// Floating number effects over the game view.
/// </summary>
public interface IEffectManager
{
    bool IsPauseCarbonPenaltyEffect { get; set; }

    GameObject DisplayTextEffect(TextAnimation.Type type, long amount, string trailText, Vector3 pos, float delay = 0.0f);
    GameObject DisplayCarbonPenaltyEffect(long amount, Vector3 pos);
    GameObject DisplayPausableTextEffect(PausableTextAnimation.Type type, long amount, string trailText, Vector3 pos, float delay = 0.0f, float pauseTime = 0.0f);
    void CloseCarbonPenaltyEffect();
}

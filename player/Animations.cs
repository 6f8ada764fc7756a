// Fires the animation, timeline and video events the scenes' clips would fire: when an Animator or
// PlayableDirector starts playing (the engine's Played hooks), the matching event runs a little later,
// as the clip would take; the tutorial video ends a while after its object is shown.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public static class Animations
{
    static readonly List<KeyValuePair<double, Action>> due = new List<KeyValuePair<double, Action>>();
    static readonly Dictionary<Animator, int> plays = new Dictionary<Animator, int>();
    static readonly HashSet<LoadingVideoController> videos = new HashSet<LoadingVideoController>();
    // The tutorial video of the GameScene now loaded (the scene builder sets it).
    public static LoadingVideoController Video;
    static double now;

    public static void Hook()
    {
        Animator.Played += OnAnimator;
        PlayableDirector.Played += OnDirector;
    }

    // Runs the event later if `when` still holds then; the log line lets scripts wait for it ("until 5 ShowDices").
    static void After(double seconds, string name, Func<bool> when, Action a)
    {
        due.Add(new KeyValuePair<double, Action>(now + seconds, () => { if (!when()) return; Debug.Log("[player] animation event " + name); a(); }));
    }

    static void OnAnimator(Animator a, string state)
    {
        if (state != "" && state != a.CurrentState) return;   // a parameter was set, no new clip
        var g = a.gameObject;
        // Only the latest play of an animator counts (enabling it then playing a state replaces the first clip).
        int play = plays.TryGetValue(a, out var n) ? n + 1 : 1;
        plays[a] = play;
        Func<bool> still = () => plays[a] == play && a.isActiveAndEnabled;
        var piece = g.GetComponent<OpponentMohrehAnimation>();
        if (piece != null && state == "MohrehMoveEndAnimation") After(0.2, "OpponentMohrehAnimation.DisableAnimator", still, piece.DisableAnimator);
        else if (piece != null && state == "") After(0.5, "OpponentMohrehAnimation.CallMoveOpponentMohreh", still, piece.CallMoveOpponentMohreh);
        var dice = g.GetComponent<DiceAnimation>();
        if (dice != null && state == "") After(0.6, "DiceAnimation.ShowDices", still, dice.ShowDices);
        var self = g.GetComponent<DisableSelf>();
        if (self != null && state == "" && g.transform.parent != null && g.transform.parent.name == "SplashCanvas")
            After(2, "DisableSelf.SplashDisableMySelf", still, self.SplashDisableMySelf);
        var rooms = g.GetComponent<RoomsScrollAnimation>();
        if (rooms != null && state == "") After(2, "RoomsScrollAnimation.FinishAnimation", still, rooms.FinishAnimation);
        var spinner = g.GetComponentInParent<SpinnerController>(true);
        if (state == "Switch" && a.GetBool("playAnim") && spinner != null && (Animator)Scenes.Get(spinner, "spinnerAnimator") == a)
            After(3, "SpinnerAnimation.UpdateProfileAfterAnimation", still, ((SpinnerAnimation)Scenes.Get(spinner, "spinnerAnimation")).UpdateProfileAfterAnimation);
    }

    // The after-game menu timelines signal the XP, coin and level steps in turn.
    static void OnDirector(PlayableDirector d)
    {
        var agm = d.GetComponent<AfterGameMenuAnimationController>();
        if (agm == null) return;
        Func<bool> live = () => agm != null;
        After(0.5, "AfterGameMenu timeline: MultiplyMarchOrBlackMarchInAfterGameMenuXp", live, agm.MultiplyMarchOrBlackMarchInAfterGameMenuXp);
        After(1.0, "AfterGameMenu timeline: AddOtherXpNumberInAfterGameMenuXp", live, agm.AddOtherXpNumberInAfterGameMenuXp);
        After(1.5, "AfterGameMenu timeline: IncrementCoinAction", live, agm.IncrementCoinAction);
        After(2.0, "AfterGameMenu timeline: IncrementLevelAction", live, agm.IncrementLevelAction);
    }

    // Runs the events that are due; call once per frame with the real time that passed.
    public static void Tick(double seconds)
    {
        now += seconds;
        var video = Video;
        if (video != null && video.isActiveAndEnabled && videos.Add(video))
            After(3, "LoadingVideoController.EndReached", () => videos.Remove(video) && video != null && video.isActiveAndEnabled, video.EndReached);
        var ready = due.FindAll(x => x.Key <= now);
        due.RemoveAll(x => x.Key <= now);
        foreach (var x in ready) Commands.Guard(x.Value);
    }
}

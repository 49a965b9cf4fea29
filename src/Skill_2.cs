/*
 * Plays a one-shot Spine effect that deals a brief hit. OnPlay stores two damage values and
 * restarts the animation. A "Shouji" event in that animation switches the box collider on for
 * about 0.01 real seconds, and completion of the animation hides the object. Ins points at the
 * most recently awakened instance.
 */
using System.Collections;
using UnityEngine;

public class Skill_2 : MonoBehaviour
{
    public static Skill_2 Ins;
    private Spine.Unity.SkeletonAnimation anim;
    private BoxCollider2D box;

    public double Hurt, Hurt_Infantry;

    private string play = "animation";

    void Awake()
    {
        Ins = this;
        box = GetComponent<BoxCollider2D>();
        anim = GetComponent<Spine.Unity.SkeletonAnimation>();
    }
    void Start()
    {
        anim.AnimationName = null;
        anim.loop = false;
        // The handlers are attached once, before the object hides itself, so every later
        // activation reuses them.
        anim.state.Complete += OnEndAnim;
        anim.state.Event += HandleEvent;
        gameObject.SetActive(false);
        box.enabled = false;
    }
    void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.data.name == "Shouji")
        {
            box.enabled = true;
            StartCoroutine(ITime());
        }
    }
    void OnEndAnim(Spine.TrackEntry t)
    {
        if (t.animation.Name == play)
        {
            gameObject.SetActive(false);
        }
    }
    IEnumerator ITime()
    {
        // This is a realtime wait, so the hit window closes even when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.01f);
        box.enabled = false;
    }
    public void OnPlay(double hurt, double hurt_Infantry)
    {
        if (!gameObject.activeSelf)
        {
            box.enabled = false;
            gameObject.SetActive(true);
        }
        Hurt = hurt;
        Hurt_Infantry = hurt_Infantry;
        // Clearing the name first makes the next assignment restart the animation even when it
        // already holds the same name.
        anim.AnimationName = null;
        anim.AnimationName = play;
    }
}

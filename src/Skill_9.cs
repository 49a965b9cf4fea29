/*
 * Plays a one-shot Spine attack. OnPlay stores the damage and a time value, resets the skeleton
 * and restarts the animation. Its "Shouji" event opens the box collider for about 0.01 real
 * seconds, and its completion hides the object.
 */
using System.Collections;
using UnityEngine;

public class Skill_9 : MonoBehaviour
{
    public static Skill_9 Ins;
    private Spine.Unity.SkeletonAnimation anim;
    private BoxCollider2D box;

    public double Hurt;
    public float time;

    private string play = "animation";
    void Awake()
    {
        Ins = this;
        anim = GetComponent<Spine.Unity.SkeletonAnimation>();
        box = GetComponent<BoxCollider2D>();
    }
    void Start()
    {
        anim.AnimationName = null;
        anim.loop = false;
        anim.state.Complete += OnEndAnim;
        anim.state.Event += HandleEvent;
        box.enabled = false;
        gameObject.SetActive(false);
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
        yield return new WaitForSecondsRealtime(0.01f);
        box.enabled = false;
    }
    public void OnPlay(double hurt, float _time)
    {
        if (!gameObject.activeSelf)
        {
            // The collider stays closed on showing; only the Shouji event opens it.
            box.enabled = false;
            gameObject.SetActive(true);
        }
        Hurt = hurt;

        time = _time;
        // Returning the bones to the setup pose first makes each play start from a clean pose, not
        // from the last frame of the previous run.
        anim.skeleton.SetToSetupPose();
        anim.AnimationName = null;
        anim.AnimationName = play;
    }
}

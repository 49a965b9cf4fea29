/*
 * Plays two child animations together as one attack. Only the first child carries the box collider
 * and the event and completion handlers. Its "Shouji" event opens the collider for about 0.01 real
 * seconds, and the end of its animation hides the whole object.
 */
using System.Collections;
using UnityEngine;

public class Skill_8 : MonoBehaviour
{
    public static Skill_8 Ins;
    private Spine.Unity.SkeletonAnimation[] anim = new Spine.Unity.SkeletonAnimation[2];
    private BoxCollider2D box;

    public double Hurt;

    string play = "animation2";

    void Awake()
    {
        Ins = this;
        anim[0] = transform.GetChild(0).GetComponent<Spine.Unity.SkeletonAnimation>();
        anim[1] = transform.GetChild(1).GetComponent<Spine.Unity.SkeletonAnimation>();
        box = anim[0].GetComponent<BoxCollider2D>();
    }
    void Start()
    {
        gameObject.SetActive(false);
        for (int i = 0; i < anim.Length; i++)
        {
            anim[i].loop = false;
        }
        // This hides the first child's object; OnPlay activates both children again before
        // playing.
        box.gameObject.SetActive(false);
        anim[0].state.Complete += OnEndAnim;
        anim[0].state.Event += HandleEvent;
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

    public void OnPlay(double hurt)
    {
        if (!gameObject.activeSelf)
        {
            // The collider stays closed on showing until the next Shouji event opens it.
            box.enabled = false;
            gameObject.SetActive(true);
        }
        Hurt = hurt;
        for (int i = 0; i < anim.Length; i++)
        {
            anim[i].gameObject.SetActive(true);
            anim[i].AnimationName = null;
            // Clearing the name first makes each child restart even when it already holds this
            // animation.
            anim[i].AnimationName = play;
        }
    }
}

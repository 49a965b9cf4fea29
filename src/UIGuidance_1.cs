/*
 * Reacts to skill hits during guidance. Any Skill-tagged trigger plays a one-shot hit reaction on
 * an object not named Boss, which then returns to a looping move animation. Three specific
 * collider names also play matching one-shot effects on child 0.
 */
using Spine.Unity;
using UnityEngine;

public class UIGuidance_1 : MonoBehaviour {
    SkeletonAnimation dog;
    SkeletonAnimation SJ;

    private void Start()
    {
        SJ = transform.GetChild(0).GetComponent<SkeletonAnimation>();

        // An object named Boss never gets a dog reference, so the trigger handler skips its hit
        // reaction.
        if (name != "Boss")
        {
            dog = GetComponent<SkeletonAnimation>();
            dog.state.Complete += OnEndAnim;
        }

        SJ.AnimationName = null;
    }
    
    
    private void OnTriggerEnter2D(Collider2D collision)
    {         
        if (collision.CompareTag("Skill") && name!="Boss")
        { 
            dog.state.SetAnimation(0,"shouji_1",false);
        }
        switch (collision.name)
        {
            case "Skill3":
                SJ.state.SetAnimation(0, "Shouji05", false);
                break;
            case "Skill15":
                SJ.state.SetAnimation(0, "Shouji02", false);
                break;
            case "Skill6":
                SJ.state.SetAnimation(0, "Shouji01", false);
                break;
            default:
                break;
        }
    }

    private void OnEndAnim(Spine.TrackEntry t)
    {
        if (t.animation.name == "shouji_1")
        {
            dog.state.SetAnimation(0, "yidong_1", true);
        }
            
    }
}

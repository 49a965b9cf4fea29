/*
 * Plays a one-shot strike on an enemy. OnPlay stores the damage, moves to a child point of the
 * last enemy from Variable.GetEnemy and restarts the animation. ITime opens the capsule collider
 * for about 0.01 s after 0.6 real seconds, and completion of the animation hides the object.
 */
using System.Collections;
using UnityEngine;

public class Skill_5 : MonoBehaviour
{
    public static Skill_5 Ins;
    private Spine.Unity.SkeletonAnimation anim;
    private MeshRenderer order;
    private CapsuleCollider2D box;

    public double Hurt;

    private string play = "animation";

    void Awake()
    {
        Ins = this;
        anim = GetComponent<Spine.Unity.SkeletonAnimation>();
        box = GetComponent<CapsuleCollider2D>();
        order = GetComponent<MeshRenderer>();
    }
    void Start()
    {
        gameObject.SetActive(false);
        anim.loop = false;
        anim.AnimationName = null;
        anim.state.Complete += OnEndAnim;
        box.enabled = false;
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
        yield return new WaitForSecondsRealtime(0.6f);
        box.enabled = true;
        yield return new WaitForSecondsRealtime(0.01f);
        box.enabled = false;
    }
    public void OnPlay(double hurt)
    {
        if (!gameObject.activeSelf)
        {
            box.enabled = false;
            gameObject.SetActive(true);
        }
        Hurt = hurt;
        if (Variable.EnemyArr != null)
        {
            StartCoroutine(ITime());
            System.Collections.Generic.List<GameObject> arr = Variable.GetEnemy();
            Enemy enemy = arr[arr.Count - 1].GetComponent<Enemy>();
            // The anchor's child path depends on enemy type: dogface uses child 0, other types use
            // child 1, and both take that child's second child.
            if (enemy.ec.enemyType == EnumType.EnemyType.dogface)
            {
                transform.position = enemy.transform.GetChild(0).GetChild(1).position;
            }
            else
            {
                transform.position = enemy.transform.GetChild(1).GetChild(1).position;
            }
            // One sorting order below the enemy's renderer, so the effect is drawn behind it.
            order.sortingOrder = enemy.anim.GetComponent<MeshRenderer>().sortingOrder - 1;
        }
        else
        {
            // Without an enemy array the effect plays at Vector3.down and no hit window is opened.
            transform.position = Vector3.down;
        }
        anim.AnimationName = null;
        anim.AnimationName = play;
    }
}

/*
 * Update does the work each frame. It stops while the enemy is disabled, overridden or dead.
 * Otherwise it re-targets the agent and runs a one-shot countdown that sets the Attacking flag. An
 * attack ends only when OnAttackEnd clears that flag, and stopRandomAttack drops a pending
 * countdown. Start must run first, since it caches the agent, the animator and the spawn position.
 */
using UnityEngine;

/// <summary>
/// An enemy: once enabled it heads for the object tagged PrimaryTarget_Tag and, near it, attacks
/// after a random pause.
/// </summary>
public class AIController : MonoBehaviour
{
    public string PrimaryTarget_Tag = Constants.TANK3D_TAG_PLAYER;
    public float runThreshold;
    public float attackRange = 2;
    public bool isEnabled;
    public bool hudOverride;
    public bool isDead;
    NavMeshAgent agent;
    Animator anim;
    Vector3 defaultLocation;
    bool attackPending;
    float attackIn;

    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        defaultLocation = transform.position;
    }

    void Update()
    {
        if (!isEnabled || hudOverride || isDead)
        {
            return;
        }
        GameObject target = GameObject.FindGameObjectWithTag(PrimaryTarget_Tag);
        if (target == null)
        {
            return;
        }
        agent.SetDestination(target.transform.position);
        if (anim.GetBool("Attacking") || Vector3.Distance(transform.position, target.transform.position) > attackRange)
        {
            return;
        }
        // A delay of 0.5 to 2 seconds is drawn once; 1.2 s at 60 fps takes about 72 frames.
        // Leaving range keeps attackPending, so on return the countdown resumes instead of being
        // redrawn.
        if (!attackPending)
        {
            attackPending = true;
            attackIn = Random.Range(0.5f, 2f);
        }
        attackIn -= Time.deltaTime;
        if (attackIn <= 0)
        {
            attackPending = false;
            anim.SetBool("Attacking", true);
        }
    }

    public void MoveToDefaultLocation()
    {
        agent.SetDestination(defaultLocation);
    }

    public void OnAttackEnd()
    {
        anim.SetBool("Attacking", false);
    }

    public void stopRandomAttack()
    {
        attackPending = false;
    }
}

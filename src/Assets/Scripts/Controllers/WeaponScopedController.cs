/*
 * Mirrors the scope state in isScoped and passes it, and shot events, to the object's Animator as
 * the Scoped bool and the Shoot trigger, whose hashes Awake computes once. Without an Animator the
 * calls still update isScoped but animate nothing.
 */
using UnityEngine;

public class WeaponScopedController : MonoBehaviour
{
    public bool isScoped;
    private Animator anim;
    private int scopedBoolHash;
    private int shootTriggerHash;

    void Awake()
    {
        anim = GetComponent<Animator>();
        scopedBoolHash = Animator.StringToHash("Scoped");
        shootTriggerHash = Animator.StringToHash("Shoot");
    }

    public void Scoped()
    {
        isScoped = true;
        if (anim != null)
        {
            anim.SetBool(scopedBoolHash, true);
        }
    }

    public void Unscoped()
    {
        isScoped = false;
        if (anim != null)
        {
            anim.SetBool(scopedBoolHash, false);
        }
    }

    public void Shoot()
    {
        if (anim != null)
        {
            anim.SetTrigger(shootTriggerHash);
        }
    }
}

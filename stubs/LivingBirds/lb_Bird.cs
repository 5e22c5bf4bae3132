// Stand-in for lb_Bird (Living Birds asset): the bird of the timed round; it flies to a target, sings, and dies and falls when shot.
using System.Collections;
using UnityEngine;

public class lb_Bird : MonoBehaviour, IAnimalMove
{
    public float flySpeed = 10f;
    public int energy = 40;       // hit points, as the goose's; a shot takes off its energy
    public string kind = "goose"; // the key in Expirience.experience
    bool dead;

    public bool isDead() { return dead; }
    public string getName() { return kind; }
    public int getEnergy() { return energy; }

    IEnumerator FlyToTarget(Vector3 target)
    {
        if (dead) yield break;
        var body = GetComponent<Rigidbody>();
        if (body != null) { body.isKinematic = true; body.useGravity = false; body.velocity = Vector3.zero; }
        while (!dead && transform.position != target)
        {
            Vector3 to = target - transform.position;
            if (to != Vector3.zero) transform.rotation = Quaternion.LookRotation(to);
            transform.position = Vector3.MoveTowards(transform.position, target, flySpeed * Time.deltaTime);
            yield return null;
        }
    }

    void PlaySong()
    {
        var song = GetComponent<AudioSource>();
        if (song != null) song.Play();
        else Debug.Log("[bird] " + name + " sings");
    }

    void KillBirdWithForce(object[] args)
    {
        energy -= (int)args[1];
        if (energy < 2) Die((Vector3)args[0]);
    }

    void KillBirdWithForce(Vector3 force)
    {
        Die(force);
    }

    void Die(Vector3 force)
    {
        energy = 0;
        if (dead) return;
        dead = true;
        StopAllCoroutines();
        GetComponent<AudioSource>()?.Stop();
        GetComponent<Animator>()?.SetBool("dead", true);
        var body = GetComponent<Rigidbody>() ?? gameObject.AddComponent<Rigidbody>();
        body.isKinematic = false;
        body.useGravity = true;
        body.constraints = RigidbodyConstraints.None;
        body.AddForce(force / 50f);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (dead && collision.gameObject.name == "Terrain")
        {
            var body = GetComponent<Rigidbody>();
            body.velocity = Vector3.zero;
            body.isKinematic = true;
        }
    }
}

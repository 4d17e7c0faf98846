/*
 * Blows up on any trigger entry. It pushes every rigidbody within radius outward with power and an
 * upward modifier of 2. It then spawns the explosion prefab at its position and destroys its own
 * object.
 */
using System;
using UnityEngine;

[Serializable]
public class TNT : MonoBehaviour
{
    public GameObject explosion;
    public float radius = 5f;
    public float power = 10f;

    public virtual void Explode()
    {
        Vector3 explosionPos = this.transform.position;
        Collider[] overlapped = Physics.OverlapSphere(explosionPos, this.radius);
        Collider c;
        int i = 0;
        Collider[] colliders = overlapped;
        while (i < colliders.Length)
        {
            c = colliders[i];
            // Null entries are skipped, and colliders without a rigidbody get no force.
            if (!c)
            {
                i += 1;
                continue;
            }
            if (c.rigidbody)
            {
                c.rigidbody.AddExplosionForce(this.power, explosionPos, this.radius, 2f);
            }
            i += 1;
        }
        UnityEngine.Object.Instantiate(this.explosion, this.transform.position, Quaternion.identity);
        UnityEngine.Object.Destroy(base.gameObject);
    }
    public virtual void OnTriggerEnter()
    {
        this.Explode();
    }

    public virtual void Main()
    {
    }
}

/*
 * Serializable movement settings that push a Rigidbody2D left by (speed + accel) per second;
 * direction is static and shared by every instance.
 */
using UnityEngine;

[System.Serializable]
public class Movement_Obj {
    public Rigidbody2D rb;
    protected static Vector2 direction = Vector2.left;
    public float speed;
    public float accel;
    public float lifeTime;

    public virtual void Movement()
    {
        rb.MovePosition(rb.position + direction * Time.deltaTime * (speed + accel));
    }
}

/*
 * Freezes a settled physics piece to save work. Once it has existed for over a second and its
 * speed has dropped to about 0.003 units per second, squared against 0.00001, it stops depth
 * sorting, sleeps its body, disables its collider, moves to the level's none layer and disables
 * this script, so the check never runs again.
 */
using UnityEngine;

public class PutToStatic : MonoBehaviour
{
    [SerializeField] private Rigidbody2D myRigidBody;
    [SerializeField] private ZOrderDynamic zOrderDynamic;
    [SerializeField] private Collider2D myCollider;
    private float lifeTime;

    private const float TARGET_VELOCITY = 0.00001f;

    void Start ()
    {
		if(!myRigidBody)
        {
            myRigidBody = GetComponent<Rigidbody2D>();
        }
	}
	
	private void FixedUpdate ()
    {
        lifeTime += Time.fixedDeltaTime;
        // The grace second keeps a piece that is still at rest when it spawns from freezing before
        // it starts to fall.
        if (lifeTime > 1f)
        {
            if (myRigidBody.velocity.sqrMagnitude <= TARGET_VELOCITY)
            {
                if (zOrderDynamic)
                {
                    zOrderDynamic.enabled = false;
                }
                if (myRigidBody)
                {
                    myRigidBody.Sleep();
                }
                if (myCollider)
                {
                    myCollider.enabled = false;
                }
                gameObject.layer = LevelManager.Instance.NoneLayer;
                enabled = false;
            }
        }
	}
}

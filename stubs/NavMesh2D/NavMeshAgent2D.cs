// Stand-in for NavMesh2D's NavMeshAgent2D (NavMesh2D): while enabled, walks straight to destination at speed: a body with a
// Rigidbody2D through its velocity, one without through its transform.
using UnityEngine;

public class NavMeshAgent2D : MonoBehaviour
{
    public float speed = 3.5f;

    Vector2 target;
    bool hasPath;

    // Setting it starts the walk; a disabled agent forgets it
    public Vector2 destination
    {
        get { return target; }
        set
        {
            target = value;
            hasPath = true;
        }
    }

    void Update()
    {
        Vector3 to = new Vector3(target.x, target.y, transform.position.z);
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        if (body)
        {
            // The velocity that takes it a physics step towards the destination: speed, less on
            // the last step, none once there.
            Vector3 walk = Vector3.zero;
            if (hasPath)
            {
                walk = (Vector3.MoveTowards(transform.position, to, speed * Time.fixedDeltaTime) - transform.position) / Time.fixedDeltaTime;
            }
            Walk(body, walk);
        }
        else if (hasPath)
        {
            transform.position = Vector3.MoveTowards(transform.position, to, speed * Time.deltaTime);
        }
    }

    // The old walk is taken out of the body's velocity and the new one put in.
    static void Walk(Rigidbody2D body, Vector2 walk)
    {
        body.velocity = (Vector3)body.velocity - body.walk + (Vector3)walk;
        body.walk = walk;
    }

    void OnDisable()
    {
        hasPath = false;
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        if (body)
        {
            Walk(body, Vector2.zero);
        }
    }
}

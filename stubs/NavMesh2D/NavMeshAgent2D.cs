// Stand-in for NavMesh2D's NavMeshAgent2D (NavMesh2D): while enabled, walks its transform straight to destination at speed.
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
        if (hasPath)
        {
            Vector3 to = new Vector3(target.x, target.y, transform.position.z);
            transform.position = Vector3.MoveTowards(transform.position, to, speed * Time.deltaTime);
        }
    }

    void OnDisable()
    {
        hasPath = false;
    }
}

// Stand-in for NavMesh2D's NavMeshObstacle2D (NavMesh2D): an area agents go around; state only here.
using UnityEngine;

public class NavMeshObstacle2D : MonoBehaviour
{
    public Vector2 size = Vector2.one;
}

/*
 * Animates a mesh as a swaying shear. Each vertex shifts along z in proportion to its height, so
 * higher vertices move further. The direction flips every timeAtEach seconds, and bounds and
 * normals are recalculated every frame.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class Skew : MonoBehaviour
{
    Vector3 skewDirection;
    Mesh mesh;
    Vector3[] startVertices;
    Vector3[] vertices;
    float speed;
    int dir = 1;
    /// <summary>
    /// The first flip comes after 1.5 s instead of the full 3 s, so the first sway lasts half as
    /// long.
    /// </summary>
    float timer = 1.5f;
    const float timeAtEach = 3.0f;

    void Awake()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        startVertices = mesh.vertices;
        vertices = startVertices;
        // Each instance gets its own random speed and starting direction, so several copies do not
        // sway in step.
        speed = Random.Range(0.1f, 0.2f);
        dir = Random.Range(0, 2) == 1 ? 1 : -1;
    }

    void Update()
    {
        // The per-frame shear step: for example, a speed of 0.15 at 60 fps gives about 0.0025
        // units per unit of height each frame.
        skewDirection.z = dir * Time.deltaTime * speed;
        timer -= Time.deltaTime;
        if (timer < 0.0f)
        {
            dir *= -1;
            timer = timeAtEach;
        }
        //deform the mesh
        mesh.vertices = startVertices;
        for (int j = 0; j < vertices.Length; j++)
        {
            vertices[j] = startVertices[j] + (skewDirection * (startVertices[j]).y);
        }
        mesh.vertices = vertices;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        vertices = startVertices;
    }
}

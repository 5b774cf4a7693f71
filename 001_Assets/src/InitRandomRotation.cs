/*
 * Gives a random rotation on each enable, seeded from the hash of the position's hex index so the
 * same cell gets the same angles; this reseeds UnityEngine.Random's shared state.
 */
using UnityEngine;

public class InitRandomRotation : MonoBehaviour
{
    [Header("Rotation at start from 0 to value, in ZXY order")]
    public Vector3 RandomRotationMaxRange;

    protected void OnEnable()
    {
        Random.InitState(transform.position.ToHexIndex().GetHashCode());

        this.transform.rotation = Quaternion.Euler(
            Random.Range(0f, this.RandomRotationMaxRange.x),
            Random.Range(0f, this.RandomRotationMaxRange.y),
            Random.Range(0f, this.RandomRotationMaxRange.z));
    }
}

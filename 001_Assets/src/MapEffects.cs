/*
 * Plays a short-lived explosion effect at the hex of each station reported destroyed. It listens
 * to the static StationHandler event only while this component is enabled.
 */
using UnityEngine;
using Starborne.Client.Handlers;
using Prosper.Entities.Stations;

public class MapEffects : MonoBehaviour
{
    public GameObject StationExplosionPrefab;
    public float StationExplosionDuration;

    private void OnEnable()
    {
        StationHandler.StationsDestroyed += OnStationsDestroyed;
    }

    private void OnDisable()
    {
        StationHandler.StationsDestroyed -= OnStationsDestroyed;
    }

    public void CreateExplosion(Prosper.HexIndex hex)
    {
        GameObject o = Instantiate(StationExplosionPrefab, hex.ToVector3(), Quaternion.identity);
        o.transform.parent = transform;
        // The delayed Destroy removes each effect after StationExplosionDuration seconds, so
        // effects do not pile up under this transform.
        Destroy(o, StationExplosionDuration);
    }

    private void OnStationsDestroyed(Station[] stations)
    {
        foreach (Station station in stations)
            CreateExplosion(station.Position);
    }
}

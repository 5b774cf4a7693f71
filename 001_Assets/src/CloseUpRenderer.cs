using Prosper.Entities.Stations;
using Starborne.Commons.Events;
using UnityEngine;

/// <summary>
/// The 3D close-up of one station or one fleet movement: its scene object is placed under the
/// orbit camera's objects and the orbit camera looks at it, until the close-up is left.
/// </summary>
public class CloseUpRenderer : SingletonMonoBehaviour<CloseUpRenderer>
{
	public GameObject StationCloseUpPrefab;
	public GameObject MovementCloseUpPrefab;

	private GameObject _closeUp;

	public bool InCloseUp { get; private set; }

	public void Display(Station station)
	{
		Show(StationCloseUpPrefab, station.Position.ToVector3());
	}

	/// <summary>
	/// The fleet is shown where it is now, along the straight line from its start to its target.
	/// </summary>
	public void Display(MovementEvent movement)
	{
		Show(MovementCloseUpPrefab, Vector3.Lerp(movement.From.ToVector3(), movement.To.ToVector3(), (float)movement.Progress));
	}

	public void ExitCloseUp()
	{
		if (_closeUp != null) Destroy(_closeUp);
		_closeUp = null;
		OrbitCameraControl.Instance.gameObject.SetActive(false);
		InCloseUp = false;
	}

	/// <summary>
	/// A second close-up replaces the first.
	/// </summary>
	private void Show(GameObject prefab, Vector3 position)
	{
		if (InCloseUp) ExitCloseUp();

		var orbit = OrbitCameraControl.Instance;
		orbit.gameObject.SetActive(true);
		_closeUp = Instantiate(prefab, orbit.ObjectsTransform);
		orbit.SetTargetPosition(position);
		InCloseUp = true;
	}
}

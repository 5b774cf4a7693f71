/*
 * Lays out instantiated copies of prefabs in a Size by Size grid in front of the impostor camera,
 * and publishes (Size, 1/Size) as a global shader vector at Start. Each frame it matches this
 * object's rotation to the main camera and resets every copy's world rotation to identity.
 */
using UnityEngine;

public class ImpostorRenderCamera : MonoBehaviour
{
    public Camera ImpostorCamera;

    [Sirenix.OdinInspector.HideInEditorMode]
    public Camera MainCamera;

    public float CameraDistance;

    public GameObject[] ImpostorSourceObjectsPrefabs;

    private GameObject[] _impostorSourceObjects;

    [Range(1, 4)]
    public int Size = 1;

    public float ScaleMultiplier = 1;

    public string ShaderParametersName = "_ImpostorsParams";

    private readonly Vector3 _offset = new Vector3(.5f, .5f, 0);

    protected void Start()
    {
        Shader.SetGlobalVector(ShaderParametersName, new Vector4(Size, 1f / Size, 0, 0));

        _impostorSourceObjects = new GameObject[ImpostorSourceObjectsPrefabs.Length];
        for (int i = 0; i < _impostorSourceObjects.Length; i++)
        {
            _impostorSourceObjects[i] = Instantiate(ImpostorSourceObjectsPrefabs[i]);
            _impostorSourceObjects[i].transform.parent = ImpostorCamera.transform;
            _impostorSourceObjects[i].SetActive(true);
        }

        LayoutObjects();
    }

    protected void Update()
    {
        if (MainCamera == null)
        {
            // Resolved lazily from RtsCamera when not assigned.
            MainCamera = SingletonMonoBehaviour<RtsCamera>.Instance.MainCam;
        }

        transform.rotation = MainCamera.transform.rotation;

        foreach (GameObject impostorObject in _impostorSourceObjects)
        {
            impostorObject.transform.rotation = Quaternion.identity;
        }
    }

    private void LayoutObjects()
    {
        for (int i = 0; i < _impostorSourceObjects.Length; i++)
        {
            int x = i % Size;
            // Example: Size 2 and i 3 give x 1, y 1; (1.5, 1.5, 2*CameraDistance) / 2 puts the
            // copy at viewport (0.75, 0.75), depth CameraDistance. Only the first Size*Size copies
            // fall inside 0..1.
            int y = (i - x) / Size;

            Vector3 position = new Vector3(x, y, CameraDistance * Size);
            position += _offset;
            position /= Size;

            Transform impostor = _impostorSourceObjects[i].transform;
            impostor.position = ImpostorCamera.ViewportToWorldPoint(position);   
            impostor.rotation = Quaternion.identity;
            impostor.localScale = Vector3.one / Size * ScaleMultiplier;
        }
    }
}

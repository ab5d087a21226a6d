using UnityEngine;

public class BachgroundController : MonoBehaviour
{
    private float startPos;
    public GameObject cam;
    public float parallaxEffect;

    // Start is called before the first frame update
    void Start()
    {
        // Offsets are measured from the layer's starting x, so the camera is taken to begin near x
        // 0.
        startPos = transform.position.x;
    }

    // Update is called once per frame
    void Update()
    {
        // A factor of 0 keeps the layer fixed in the world, 1 moves it fully with the camera; e.g.
        // camera x 10 with factor 0.5 shifts it by 5.
        float dist = (cam.transform.position.x * parallaxEffect);
        transform.position = new Vector3(startPos + dist, transform.position.y, transform.position.z);
    }
}

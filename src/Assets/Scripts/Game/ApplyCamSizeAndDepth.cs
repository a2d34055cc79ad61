/*
 * Keeps this camera's orthographic size equal to another camera's, checked each FixedUpdate. At
 * Start it sets this camera's depth once to the other camera's depth plus camDepthAdder.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ApplyCamSizeAndDepth : MonoBehaviour
{
	[SerializeField]
	private Camera listenedCam;
	[SerializeField]
	private int camDepthAdder;

	private Camera myCam;


	// Use this for initialization
	void Start()
	{
		myCam = GetComponent<Camera>();
		myCam.depth = listenedCam.depth + camDepthAdder;
	}

	void FixedUpdate()
	{
		if (listenedCam.orthographicSize != myCam.orthographicSize)
		{
			myCam.orthographicSize = listenedCam.orthographicSize;
		}
	}
}

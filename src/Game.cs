/*
 * Moves the Cam object along a spline made from the children of pathRoot, once at start, and draws
 * that spline as editor gizmos. GetTransforms gives the same ordered waypoints to FollowPath and
 * to OnDrawGizmos.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game : MonoBehaviour
{

	public Transform pathRoot;
	/// <summary>
	/// Returns every active descendant Transform except root itself. They are sorted by name as
	/// strings, so "P10" comes before "P2".
	/// </summary>
	private Transform[] GetTransforms(Transform root) {
		
		List<Component> transforms = new List<Component>(root.GetComponentsInChildren(typeof(Transform)));
		List<Transform> children = transforms.ConvertAll(c => (Transform)c);
		children.Remove(root);
		children.Sort(delegate(Transform a, Transform b) {
			return a.name.CompareTo(b.name);
		});
		return children.ToArray();

	}

	public GameObject Cam;
	public float speed = 500f;
	public bool drawPaths = true;


	void Start ()
	{
	
		FollowPath();
	
	}

	void FollowPath(){
		var points = GetTransforms(pathRoot);
		
		// The first and last waypoints are each written twice so the LTSpline curve still runs
		// through every child. For example, children p0,p1,p2 give p0,p0,p1,p2,p2. pathRoot needs
		// at least one child, or points[0] throws.
		Vector3[] vectorPath = new Vector3[points.Length + 2];
		
		vectorPath[0] = points[0].position;
		
		for(int i = 0; i < points.Length; i++){
			vectorPath[i+1] = points[i].position;
		}
		vectorPath[points.Length + 1] = points[points.Length-1].position;
		LTSpline spline = new LTSpline(vectorPath);


		// Duration is path length divided by speed, so a 1000-unit path at speed 500 lasts 2
		// seconds.
		LeanTween.moveSpline(Cam, spline.pts, spline.pathLength / speed).setEase(LeanTweenType.linear).setOnComplete(OnEnd);

		// LeanTween owns the tween, so Cam keeps moving after this object is deactivated.
		gameObject.SetActive(false);

	}

	void OnDrawGizmos () {
		
		if(!drawPaths)
			return;
		
		var points = GetTransforms(pathRoot);
		
		Vector3[] vectorPath = new Vector3[points.Length + 2];
		
		vectorPath[0] = points[0].position;
		
		for(int i = 0; i < points.Length; i++){
			vectorPath[i+1] = points[i].position;
		}
		vectorPath[points.Length + 1] = points[points.Length-1].position;
		LTSpline spline = new LTSpline(vectorPath);
		spline.gizmoDraw(-1);
		
	}


	void OnEnd()
	{
	}



}

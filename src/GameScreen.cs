/*
 * One menu screen that moves the shared player from ScreenManager.Instance along the path of a
 * chosen location, then opens that location's menu and hides itself. GoToLevel stores the level
 * index, and OnEnd reads it when the tween finishes. OnDrawGizmos previews the path of every
 * location, but only in the editor.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Location{
	public GameObject button;
	public GameObject pathRoot;
	public GameObject Menu;
	public float angle;
	public Animator animator;
}




public class GameScreen : MonoBehaviour
{


	public Location[] locations;
	int levelIndex;

	public float speed = 50f;
	public bool drawPaths = true;

	public float buttonDistance = -2.5f;

	void btn_1()
	{
		// Sends the player along the path of location 0.
		GoToLevel(0);
	}

	private void GoToLevel(int index){
		levelIndex = index;

		// Builds the spline the same way as Game: the first and last points are doubled so the
		// curve passes through every child of the path root.
		var points = GetTransforms(locations[index].pathRoot.transform);
		
		Vector3[] vectorPath = new Vector3[points.Length + 2];
		
		vectorPath[0] = points[0].position;

		for(int i = 0; i < points.Length; i++){
			vectorPath[i+1] = points[i].position;
		}
		vectorPath[points.Length + 1] = points[points.Length-1].position;
		LTSpline spline = new LTSpline(vectorPath);

		// Travel time is path length over speed. At the default speed of 50, a 500-unit path takes
		// 10 seconds.
		LeanTween.moveSpline(ScreenManager.Instance.player, spline.pts, spline.pathLength / speed).setEase(LeanTweenType.linear).setOnComplete(OnEnd);

		if(locations[index].button!=null)
			locations[index].button.gameObject.SetActive(false);
		
		if(locations[index].animator!=null){
			// Plays the animator state whose name is "Widrawl".
			locations[index].animator.Play("Widrawl");
		}
	}

	void OnDrawGizmos () {
		
		// Draws nothing in play mode or when drawPaths is off.
		if(!drawPaths || Application.isPlaying)
			return;

		for(int j=0;j<locations.Length;j++){
			var points = GetTransforms(locations[j].pathRoot.transform);
			
			Vector3[] vectorPath = new Vector3[points.Length + 2];
			
			vectorPath[0] = points[0].position;
			
			for(int i = 0; i < points.Length; i++){
				vectorPath[i+1] = points[i].position;
			}
			vectorPath[points.Length + 1] = points[points.Length-1].position;
			LTSpline spline = new LTSpline(vectorPath);
			spline.gizmoDraw(-1);
		}
		
	}

	private Transform[] GetTransforms(Transform root) {
		
		List<Component> transforms = new List<Component>(root.GetComponentsInChildren(typeof(Transform)));
		List<Transform> children = transforms.ConvertAll(c => (Transform)c);
		children.Remove(root);
		children.Sort(delegate(Transform a, Transform b) {
			return a.name.CompareTo(b.name);
		});
		return children.ToArray();
		
	}

	void OnEnd(){

		// levelIndex still holds the index from the most recent GoToLevel call.
		if(locations[levelIndex].Menu!=null)
			locations[levelIndex].Menu.gameObject.SetActive(true);

		gameObject.SetActive(false);

	}

}

/*
 * Keeps a set of marker points on a rotating globe, each paired with a UI image. In edit mode it
 * places each point 0.5 units from the center in local space, facing outward, with only yaw kept.
 * In play mode it spins the object about Y and fades each point's image in or out as the point's
 * yaw passes set bounds. The visibility coroutines belong to WorldPointData, but World's
 * StartCoroutine runs them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[ExecuteInEditMode]
public class World : MonoBehaviour
{
	[Serializable]
	public class WorldPointData
	{

		public Transform tranform;
		
		public bool isVisible;
		
		public Image image;
		
		public bool isAnimating;
		
		/// <summary>
		/// Over 0.3 seconds, fades alpha from 0 to 1 and grows the scale from 0.3 to 0.7. While
		/// isAnimating is true, Update starts no other animation for this point.
		/// </summary>
		public IEnumerator makeVisible()
		{
			isVisible = true;
			isAnimating = true;
			
			float start = Time.time;
			float duration = 0.3f;
			float end = start + duration;
			
			while (Time.time < end)
			{
				image.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(0.0f,1.0f,(Time.time -start)/duration));
				image.rectTransform.localScale = Vector3.Lerp(Vector3.one*0.3f, Vector3.one*0.7f, (Time.time -start)/duration);
				yield return new WaitForEndOfFrame();
			}
			
			// The loop can end at a fraction just under 1, so the end state is set exactly here.
			image.rectTransform.localScale = Vector3.one*0.7f;
			image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			isAnimating = false;
		}
		
		public IEnumerator makeHidden()
		{
			isVisible = false;
			isAnimating = true;
			
			float start = Time.time;
			float duration = 0.3f;
			float end = start + duration;
			
			while (Time.time < end)
			{
				image.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(1.0f,0.0f,(Time.time -start)/duration));
				image.rectTransform.localScale = Vector3.Lerp(Vector3.one*0.7f, Vector3.one*0.3f, (Time.time -start)/duration);
				yield return new WaitForEndOfFrame();
			}
			
			image.rectTransform.localScale = Vector3.one*0.3f;
			image.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			isAnimating = false;
		}
	}

	public WorldPointData[] points;

	/// <summary>
	/// Draws a yellow sphere of radius 0.1 at each point, for the scene view.
	/// </summary>
	void OnDrawGizmos ()
	{
		Gizmos.color = Color.yellow;

		foreach (WorldPointData p in points)
		{
			Gizmos.DrawSphere(p.tranform.position, 0.1f);
		}
	}

	/// <summary>
	/// Starts every point hidden and fully transparent, so the yaw checks in Update decide what to
	/// show first.
	/// </summary>
	void OnEnable()
	{
		foreach (WorldPointData p in points)
		{
			p.isVisible = false;
			p.isAnimating = false;
			p.image.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		}
	}

	/// <summary>
	/// The object turns at 40 degrees per second, so a full turn takes 9 seconds.
	/// </summary>
	void Update() 
	{
		if (Application.isPlaying)
		{
			//Rotate the transform
			transform.Rotate(Vector3.up, 40.0f*Time.deltaTime);
			
			foreach (WorldPointData p in points)
			{
				#region When to show icons
				//if point is no visible, not in the show/hide anims, and the y rotation is correct.
				if (!p.isVisible && !p.isAnimating)
				{
					// A yaw between 110 and 230 shows the point. For example, a yaw of 150 shows
					// it and a yaw of 240 hides it.
					if (p.tranform.eulerAngles.y > 110f)
					{
						if (p.tranform.eulerAngles.y < 230f)
						{
							StartCoroutine(p.makeVisible());
						}
					}
				}
				
				if (p.isVisible && !p.isAnimating)
				{
					if (p.tranform.eulerAngles.y > 230f)
					{
						StartCoroutine(p.makeHidden());
					}
				}
				

				#endregion
				
				//Keep the UI element on top
				p.image.rectTransform.position = new Vector3(p.tranform.position.x, p.tranform.position.y, 1.0f);
			}
		}
		else
		{
			//keep the points above the surface and the right way up
			foreach (WorldPointData p in points) 
			{
				//Move the point out of the center
				p.tranform.localPosition = (Vector3.Normalize(p.tranform.localPosition)/2f);
				//Make those objects point away from the center
				p.tranform.LookAt(2*p.tranform.position - transform.position);
				//Remove the z axis rotation
				p.tranform.eulerAngles = new Vector3(0.0f,p.tranform.eulerAngles.y, 0.0f);
			}
		}
	}
}
